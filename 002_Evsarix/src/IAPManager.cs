using Evsarix.VirtualStore;

/// <summary>
/// The super carrot packs bought in the app. Buying asks the SDK's virtual store; a pack is granted only when the
/// store's answer says it was paid (IAPDone), never on an error or a cancel.
/// </summary>
public class IAPManager
{
    private static IAPManager _instance;
    public static IAPManager instance
    {
        get { return _instance ?? (_instance = new IAPManager()); }
    }

    // The SDK's virtual store is the billing here.
    public bool androidIABSupported = true;

    public void Buy(string typeID)
    {
        SuperCarrotDef pack = findPack(typeID);
        if (pack == null)
        {
            Log.DebugError("IAP: no super carrot pack " + typeID);
            return;
        }
        // The manager registers the SDK callback that hears the store's answer.
        EvsarixManager.getInstance();
        VirtualStore.Purchase(pack.typeID_evsarix);
    }

    public void IAPDone(string packageId)
    {
        SuperCarrotDef pack = findPack(packageId);
        if (pack == null)
        {
            Log.DebugError("IAP: paid for an unknown pack " + packageId);
            return;
        }
        grant((int)(pack.cash * EvsarixManager.getInstance().boost_carrots));
    }

    public void IAPError(string packageId)
    {
        Log.Debug("IAP: purchase of " + packageId + " failed, nothing granted");
    }

    public void IAPCancelled(string packageId)
    {
        Log.Debug("IAP: purchase of " + packageId + " cancelled, nothing granted");
    }

    public void RewardRecevied(int quantity)
    {
        grant(quantity);
    }

    private void grant(int cash)
    {
        Game.instance.myNation.s_basicInfo.add("cash", cash);
        Game.instance.save(true);
        CommonDlg.Show(Localization.instance.Get("PURCHASE_SUCCEEDED"), string.Format(Localization.instance.Get("purchase_succeeded_super"), cash), null, ButtonType.OK, null, null);
    }

    private static SuperCarrotDef findPack(string id)
    {
        foreach (SuperCarrotDef pack in Definations.instance.getSuperCarrots())
        {
            if (pack.typeID_common == id || pack.typeID_evsarix == id) return pack;
        }
        return null;
    }
}
