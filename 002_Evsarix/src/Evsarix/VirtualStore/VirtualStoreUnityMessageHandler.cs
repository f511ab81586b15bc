/*
 * Routes a callback message from the Unity bridge to whichever store callback interfaces the given
 * callback object implements, and picks the target by the message's Method string. Each handled
 * method name belongs to only one interface, so a message triggers at most one callback call.
 * VirtualStoreUnityMessageHelper turns payload fields into store objects, and each result is
 * delivered with whatever exception the helper extracts from the same message. A message whose
 * Method is null or unrecognised produces no call.
 */
namespace Evsarix.VirtualStore
{
public class VirtualStoreUnityMessageHandler : IEvsarixCallbackUnityMessageHandler
{
	public VirtualStoreUnityMessageHandler()
	{
	}
	public void HandleMessage(EvsarixCallbackUnityMessage evsarixUnityMessage, IEvsarixCallback evsarixCallback)
	{
		// The interface checks are separate ifs rather than else-if, so a callback implementing
		// several interfaces is tested against each group in turn.
		if (evsarixCallback is IPurchaseStatusCallback)
		{
			IPurchaseStatusCallback purchaseStatusCallback = evsarixCallback as IPurchaseStatusCallback;
			string method = evsarixUnityMessage.Method;
			if (method != null)
			{
				if (method == "onProductPackagePurchase")
				{
					this.OnProductPackagePurchase(evsarixUnityMessage, purchaseStatusCallback);
				}
				else if (method == "onProductPackagesRestore")
				{
					this.OnProductPackagesRestore(evsarixUnityMessage, purchaseStatusCallback);
				}
			}
		}
		if (evsarixCallback is IProductMessageCallback)
		{
			IProductMessageCallback productMessageCallback = evsarixCallback as IProductMessageCallback;
			string method2 = evsarixUnityMessage.Method;
			if (method2 != null && method2 == "onProductMessageReceive")
			{
				System.Collections.Hashtable hashtable = evsarixUnityMessage.Params.OptTable("productMessage", null);
				ProductMessage productMessage = VirtualStoreUnityMessageHelper.ToProductMessage(hashtable);
				productMessageCallback.OnProductMessageReceive(productMessage);
			}
		}
		if (evsarixCallback is IVirtualStoreCallback)
		{
			IVirtualStoreCallback virtualStoreCallback = evsarixCallback as IVirtualStoreCallback;
			string method3 = evsarixUnityMessage.Method;
			if (method3 != null)
			{
				if (method3 == "onProductPackagesQuery")
				{
					System.Collections.Generic.List<ProductPackage> list = new System.Collections.Generic.List<ProductPackage>();
					System.Collections.ArrayList arrayList = evsarixUnityMessage.Params.OptArray("productPackages", null);
					// Each element is converted on its own, and one that throws is logged and left
					// out. The callback still gets the rest: three entries with one malformed give
					// a list of two.
					foreach (object obj in arrayList)
					{
						try
						{
							list.Add(VirtualStoreUnityMessageHelper.ToProductPackage(obj));
						}
						catch (System.Exception ex)
						{
							Log.DebugError(ex);
						}
					}
					// The exception is extracted from the message separately and passed alongside
					// the list, which may be partial.
					virtualStoreCallback.OnProductPackagesQuery(list, VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(evsarixUnityMessage));
				}
				else if (method3 == "onProductsQuery")
				{
					System.Collections.Generic.List<Product> list2 = new System.Collections.Generic.List<Product>();
					System.Collections.ArrayList arrayList2 = evsarixUnityMessage.Params.OptArray("products", null);
					// This uses the same per-item tolerance as the package query: failed
					// conversions are logged and skipped rather than aborting the whole result.
					foreach (object obj2 in arrayList2)
					{
						try
						{
							list2.Add(VirtualStoreUnityMessageHelper.ToProduct(obj2));
						}
						catch (System.Exception ex2)
						{
							Log.DebugError(ex2);
						}
					}
					virtualStoreCallback.OnProductsQuery(list2, VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(evsarixUnityMessage));
				}
			}
		}
		if (evsarixCallback is ISubscriptionStatusCallback)
		{
			ISubscriptionStatusCallback subscriptionStatusCallback = evsarixCallback as ISubscriptionStatusCallback;
			string method4 = evsarixUnityMessage.Method;
			if (method4 != null && method4 == "onSubscriptionsCheck")
			{
				System.Collections.Generic.List<ProductPackage> list3 = new System.Collections.Generic.List<ProductPackage>();
				// Subscription checks read the same productPackages key with the same conversion
				// as the package query and differ only in the callback invoked.
				System.Collections.ArrayList arrayList3 = evsarixUnityMessage.Params.OptArray("productPackages", null);
				foreach (object obj3 in arrayList3)
				{
					try
					{
						list3.Add(VirtualStoreUnityMessageHelper.ToProductPackage(obj3));
					}
					catch (System.Exception ex3)
					{
						Log.DebugError(ex3);
					}
				}
				subscriptionStatusCallback.OnSubscriptionCheck(list3, VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(evsarixUnityMessage));
			}
		}
	}
	private void OnProductPackagePurchase(EvsarixCallbackUnityMessage evsarixUnityMessage, IPurchaseStatusCallback purchaseStatusCallback)
	{
		// Purchase delivers a single package extracted from the message, paired with the extracted
		// exception.
		purchaseStatusCallback.OnProductPackagePurchase(VirtualStoreUnityMessageHelper.ExtractProductPackage(evsarixUnityMessage), VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(evsarixUnityMessage));
	}
	private void OnProductPackagesRestore(EvsarixCallbackUnityMessage evsarixUnityMessage, IPurchaseStatusCallback purchaseStatusCallback)
	{
		// Unlike purchase, restore extracts a collection of packages for OnProductPackageRestore,
		// still paired with the extracted exception.
		purchaseStatusCallback.OnProductPackageRestore(VirtualStoreUnityMessageHelper.ExtractProductPackages(evsarixUnityMessage), VirtualStoreUnityMessageHelper.ExtractVirtualStoreException(evsarixUnityMessage));
	}
}
}
