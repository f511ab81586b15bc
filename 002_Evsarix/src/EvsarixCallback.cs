/*
 * Receives the Evsarix store, takeover and version-check callbacks and routes their results into
 * the game. Purchase and defer outcomes become IAPManager error or cancel calls. Delivered product
 * messages grant consumables, either by package id or by bundle quantity. A package query answer,
 * which acknowledgeVirtualItemList requests, rebuilds EvsarixManager's VirtualGoods and LocalPrice
 * tables. A new app version opens a common dialog through NotificationCenter, and takeover events
 * are only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evsarix.VirtualStore;
using Evsarix.Takeover;
using Evsarix;
using Evsarix.AppVersionCheck;

public class EvsarixCallback:
   IAppVersionCheckCallback,
   IEvsarixCallback,
   ITakeoverCallback,
   IProductMessageCallback, 
   IPurchaseStatusCallback, 
   IVirtualStoreCallback
{
   public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
   {  
       Log.Debug("The TakeOver started");
   }
 
   //Occurred when takeover request is retrieved from server
   public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
   {
       Log.Debug("The TakeOver loaded");
   }
 
   //Occurred when takeover request is dismissed
   public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
   {
       Log.Debug("The TakeOver closed");
   }
 
   //Occurred when takeover request has error
   public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception)
   {
      Log.Debug("The TakeOver load failed");
   }
 
   //Occurred when takeover ready to end by server
   public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
   {
        Log.Debug("The TakeOver is ending");
   }
    public void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception)
    {
        // Only failures reach IAPManager here; a successful purchase is only logged and makes no
        // IAPManager call.
        if (exception != null)
        {
            Log.Debug("Failed to purchase package: " + exception.Message.ToString());
            IAPManager.instance.IAPError(productPackage.PackageId);
        }
        else
        {         
            Log.Debug("Success Purchase package: " + productPackage.PackageId);
        }
    }

    public void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception)
    {
        if (exception == null)
        {
            Log.Debug("Success OnProductPackageDefer package: " + productPackage.PackageId);
        }
        else if (exception is VirtualStorePurchaseCancelException || exception is VirtualStorePurchaseCancelledException)
        {
            Log.Debug("Cancelled to purchase package: " + productPackage.PackageId);
            IAPManager.instance.IAPCancelled(productPackage.PackageId);
        }
        else
        {
            Log.Debug("Failed to purchase package: " + exception.Message.ToString());
            IAPManager.instance.IAPError(productPackage.PackageId);
        }
    }

    public void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        if (exception == null)
        {
            Log.Debug("Restored the purchase packages");
        }
        else
        {
            Log.Debug("Restore failed " + exception.Message.ToString());
        }
    }


    //Define product message that will be received via OnMessageReceive
    public void OnProductMessageReceive(ProductMessage productMessage)
    {
        Log.Debug("OnProductMessageReceive");
        if (productMessage.ProductPackageBundles != null)
        {
            foreach (ProductPackageBundle productPackageBundle in productMessage.ProductPackageBundles)
            {               
                Product  product = productPackageBundle.Product;
                Log.Debug("OnProductMessageReceive " + productMessage.PackageId + "," + product.ProductId + "," + productPackageBundle.Quantity );
                //Distinguish content based on product type
                switch (product.ProductType)
                {
                    case ProductType.Consumable:

                        // A message tied to a package completes that package through IAPDone. Only
                        // when there is no package id is the bundle's Quantity granted directly,
                        // and a bundle without a Quantity grants nothing.
                        if (productMessage.PackageId != null)
                        {
                            IAPManager.instance.IAPDone(productMessage.PackageId);
                        }
                        //ensure the productId is not null, or else the product is part of the package
                        else if (product.ProductId != null)
                        {
                            if (productPackageBundle.Quantity.HasValue)
                            {
                                IAPManager.instance.RewardRecevied(productPackageBundle.Quantity.Value);
                            }
                        }
                       
                        break;

                    // Non-consumable and subscription products are accepted but not acted on.
                    case ProductType.NonConsumable:

                        break;

                    case ProductType.Subscription:
                        break;
                }
            }
        }
    }

    //Occurs when product detail are queries, containing information on each product.
    public void OnProductsQuery(List<Product> products, VirtualStoreException exception)
    {
        foreach (Product product in products)
        {
        }
    }

    //This event occurs when client product package detail are queried, containing product detail in listing and price information.
    public void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        if (exception == null)
        {            
            // Both tables are cleared first, so each successful query replaces the earlier
            // contents instead of adding to them; when an exception arrives they keep their old
            // contents.
            EvsarixManager.getInstance().LocalPrice.Clear();
            EvsarixManager.getInstance().VirtualGoods.Clear();          
            foreach (ProductPackage productPackage in productPackages)
            {
                if (productPackage.ProductPackageBundles != null)
                {
                    foreach (ProductPackageBundle packageBundle in productPackage.ProductPackageBundles)
                    {
                        // VirtualGoods maps bundle quantity to package price. The break after this
                        // line means only the first bundle of each package is recorded: a package
                        // with bundles of 100 and 50 stores only the 100 entry.
                        EvsarixManager.getInstance().VirtualGoods.Add((int)packageBundle.Quantity, productPackage.Price);
                       Log.Debug(packageBundle.Quantity + " : " + productPackage.Price);
                        break;
                    }
                }

                // LocalPrice is keyed by package id, and packages without app-store info get no
                // entry in it.
                if (productPackage.AppStoreInfo != null)
                {
                    Log.Debug(productPackage.PackageId + " : " + productPackage.AppStoreInfo.LocalPriceWithCurrency);
                    EvsarixManager.getInstance().LocalPrice.Add(productPackage.PackageId, productPackage.AppStoreInfo.LocalPriceWithCurrency);
                }
            }
        }
        else
        {
            Log.Debug("VirtualStoreException : " + exception);
        }
    }
    
    // Asks the store for its packages; the answer (OnProductPackagesQuery) fills EvsarixManager's price tables.
    public static void acknowledgeVirtualItemList()
    {
        // Called only for its side effect; the returned instance is discarded.
        EvsarixManager.getInstance();
        VirtualStore.QueryProductPackages(new ProductPackageQuery());
    }

    public void OnNewVersionAvailable(NewAppVersion newAppVersion)
    {
        Log.Debug("OnNewVersionAvailable");
        // The hashtable carries everything posted with the ShowCommonDlg notification: a localized
        // title and text, an npc and a buttons value passed through as they are, a listener
        // transform and the function name newVersionLink.
        Hashtable hashtable = new Hashtable();                  
      
       
        hashtable.Add("title", Localization.instance.Get("NewVersion_title"));
        hashtable.Add("msg", Localization.instance.Get("NewVersion_text"));

         hashtable.Add("npc", "tp0002");
        hashtable.Add("buttons", 0x101);

        // An object named appRootNode must exist in the scene, because its transform is passed as
        // the listener.
        GameObject RootNode = GameObject.Find("appRootNode");
        hashtable.Add("listener", RootNode.transform);
        hashtable.Add("function", "newVersionLink");
        NotificationCenter.DefaultCenter.PostNotification(null, "ShowCommonDlg", hashtable);
   }
} 
