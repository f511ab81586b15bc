/*
 * Declares the callback interfaces through which the virtual store returns product messages,
 * purchase outcomes, subscription checks and query results. Each interface extends
 * IEvsarixCallback and carries an EvsarixInterface attribute that names an Android proxy class, an
 * iOS proxy class and a Unity handler class, and all four name the same Unity handler. Every
 * result method except the message one pairs its data with a VirtualStoreException parameter.
 */
using System.Collections.Generic;

namespace Evsarix.VirtualStore
{
    [EvsarixInterface(
	    AndroidProxyClass= "evsarix.unity.androidbridge.virtualstore.ProductEvsarixMessageCallbackProxy",
	    UnityHandlerClass="Evsarix.VirtualStore.VirtualStoreUnityMessageHandler",
	    IosProxyClass="EvsarixUnityProductMessageCallbackProxy")]
	public interface IProductMessageCallback : IEvsarixCallback
	{
        /// <summary>
        /// This is the only method here without an exception parameter, and it receives a single
        /// ProductMessage.
        /// </summary>
        void OnProductMessageReceive(ProductMessage productMessage);
	}

	[EvsarixInterface(
		AndroidProxyClass= "evsarix.unity.androidbridge.virtualstore.PurchaseStatusCallbackCallbackProxy",
		UnityHandlerClass="Evsarix.VirtualStore.VirtualStoreUnityMessageHandler",
		IosProxyClass="EvsarixUnityPurchaseStatusCallbackProxy")]
	public interface IPurchaseStatusCallback : IEvsarixCallback
    {
        void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception);
        void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception);
        /// <summary>
        /// Unlike purchase and defer, restore reports a list of packages in one call.
        /// </summary>
        void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception);
	}

	[EvsarixInterface(
		AndroidProxyClass= "evsarix.unity.androidbridge.virtualstore.SubscriptionStatusCallbackProxy",
		UnityHandlerClass="Evsarix.VirtualStore.VirtualStoreUnityMessageHandler",
		IosProxyClass="EvsarixUnitySubscriptionStatusCallbackProxy")]
	public interface ISubscriptionStatusCallback : IEvsarixCallback
	{
	    void OnSubscriptionCheck(List<ProductPackage> productPackages, VirtualStoreException exception);
	}

	[EvsarixInterface(
	    AndroidProxyClass = "evsarix.unity.androidbridge.virtualstore.VirtualStoreCallbackProxy",
	    UnityHandlerClass = "Evsarix.VirtualStore.VirtualStoreUnityMessageHandler",
	    IosProxyClass="EvsarixUnityVirtualStoreCallbackProxy")]
    public interface IVirtualStoreCallback : IEvsarixCallback
	{
        /// <summary>
        /// Products and packages are queried separately, and each is returned as a list.
        /// </summary>
        void OnProductsQuery(List<Product> products, VirtualStoreException exception);
        void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception);
	}
}
