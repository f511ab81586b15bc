// Stands in for the Evsarix SDK's virtual store (namespace Evsarix.VirtualStore): no billing here, so every purchase is answered unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Native = evsarix.unity.androidbridge.core.EvsarixCallbackCenterBridge;

namespace Evsarix.VirtualStore
{
	public class Product
	{
		public string ProductId;
		public ProductType ProductType;
		public Product(Hashtable h)
		{
			ProductId = h["productId"] as string;
			ProductType = (ProductType)Enum.Parse(typeof(ProductType), h["productType"] as string ?? "Consumable");
		}
		public override string ToString() { return "Product " + ProductId + " (" + ProductType + ")"; }
	}

	public class ProductPackageBundle
	{
		public Product Product;
		public int? Quantity;
		public ProductPackageBundle(Hashtable h)
		{
			if (h["product"] is Hashtable) Product = new Product((Hashtable)h["product"]);
			if (h["quantity"] != null) Quantity = Convert.ToInt32(h["quantity"]);
		}
		internal static List<ProductPackageBundle> List(Hashtable h)
		{
			List<ProductPackageBundle> l = new List<ProductPackageBundle>();
			foreach (object o in h["productPackageBundles"] as ArrayList ?? new ArrayList()) l.Add(new ProductPackageBundle((Hashtable)o));
			return l;
		}
	}

	public class AppStoreInfo
	{
		public string LocalPriceWithCurrency;
		public AppStoreInfo(Hashtable h) { LocalPriceWithCurrency = h["localPriceWithCurrency"] as string; }
	}

	public class ProductPackage
	{
		public string PackageId, Price;
		public AppStoreInfo AppStoreInfo;
		public List<ProductPackageBundle> ProductPackageBundles;
		public ProductPackage(Hashtable h)
		{
			PackageId = h["packageId"] as string;
			Price = h["price"] as string;
			if (h["appStoreInfo"] is Hashtable) AppStoreInfo = new AppStoreInfo((Hashtable)h["appStoreInfo"]);
			ProductPackageBundles = ProductPackageBundle.List(h);
		}
		public override string ToString() { return "ProductPackage " + PackageId + " price=" + Price; }
	}

	public class ProductMessage
	{
		public string PackageId;
		public List<ProductPackageBundle> ProductPackageBundles;
		public ProductMessage(Hashtable h) { PackageId = h["packageId"] as string; ProductPackageBundles = ProductPackageBundle.List(h); }
		public override string ToString() { return "ProductMessage " + PackageId + " bundles=" + ProductPackageBundles.Count; }
	}

	public class VirtualStoreException : Exception { public VirtualStoreException(string message) : base(message) { } }
	public class VirtualStorePurchaseCancelException : VirtualStoreException { public VirtualStorePurchaseCancelException(string m) : base(m) { } }
	public class VirtualStorePurchaseCancelledException : VirtualStoreException { public VirtualStorePurchaseCancelledException(string m) : base(m) { } }

	public class ProductPackageQuery
	{
		public string[] packageIds, sections;
		public ProductPackageQuery PackageIds(string[] ids) { packageIds = ids; return this; }
		public ProductPackageQuery Sections(string[] s) { sections = s; return this; }
	}

	public static class VirtualStoreUnityMessageHelper
	{
		public static ProductMessage ToProductMessage(Hashtable h) { return h == null ? null : new ProductMessage(h); }
		public static ProductPackage ToProductPackage(object o) { return new ProductPackage((Hashtable)o); }
		public static Product ToProduct(object o) { return new Product((Hashtable)o); }
		public static VirtualStoreException ExtractVirtualStoreException(EvsarixCallbackUnityMessage msg)
		{
			Hashtable e = msg.Params.OptTable("exception", null);
			return e == null ? null : new VirtualStoreException(e["message"] as string);
		}
		public static ProductPackage ExtractProductPackage(EvsarixCallbackUnityMessage msg)
		{
			Hashtable p = msg.Params.OptTable("productPackage", null);
			return p == null ? null : new ProductPackage(p);
		}
		public static List<ProductPackage> ExtractProductPackages(EvsarixCallbackUnityMessage msg)
		{
			List<ProductPackage> l = new List<ProductPackage>();
			foreach (object o in msg.Params.OptArray("productPackages", new ArrayList())) l.Add(ToProductPackage(o));
			return l;
		}
	}

	public static class VirtualStore
	{
		// Test hook: only a test's own call sets it, and then purchases are answered paid.
		public static bool TestAnswersPaid;

		static string Proxy(Type t) { return t.GetCustomAttribute<EvsarixInterfaceAttribute>().AndroidProxyClass; }
		static void Send(Type t, string method, string key, object value, Hashtable error = null)
		{
			Hashtable p = new Hashtable { { key, value } };
			if (error != null) p["exception"] = error;
			Native.Send(Proxy(t), method, p);
		}

		public static void Purchase(string packageId)
		{
			Hashtable package = new Hashtable { { "packageId", packageId } };
			if (!TestAnswersPaid)
			{
				Send(typeof(IPurchaseStatusCallback), "onProductPackagePurchase", "productPackage", package, Native.Err("purchase of " + packageId + " not paid: no store here"));
				return;
			}
			Send(typeof(IPurchaseStatusCallback), "onProductPackagePurchase", "productPackage", package);
			Hashtable bundle = new Hashtable { { "product", new Hashtable { { "productId", packageId }, { "productType", "Consumable" } } }, { "quantity", 1 } };
			package["productPackageBundles"] = new ArrayList { bundle };
			Send(typeof(IProductMessageCallback), "onProductMessageReceive", "productMessage", package);
		}

		// The store here sells nothing, so queries and restores answer empty lists.
		public static void Restore() { Send(typeof(IPurchaseStatusCallback), "onProductPackagesRestore", "productPackages", new ArrayList()); }
		public static void QueryProductPackages(ProductPackageQuery query) { Send(typeof(IVirtualStoreCallback), "onProductPackagesQuery", "productPackages", new ArrayList()); }
		public static void QueryProducts() { Send(typeof(IVirtualStoreCallback), "onProductsQuery", "products", new ArrayList()); }
		public static void CheckSubscriptons() { Send(typeof(ISubscriptionStatusCallback), "onSubscriptionsCheck", "productPackages", new ArrayList()); }
		public static void Login() { UnityEngine.Debug.Log("VirtualStore.Login: not logged in (no store account here)"); }
		public static void Logout() { UnityEngine.Debug.Log("VirtualStore.Logout"); }
	}
}
