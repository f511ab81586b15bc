using UnityEngine;

/// <summary>
/// The campaign map: one MapPlate per season; the back button closes it.
/// </summary>
[System.Serializable]
public class PveMapDlg : MonoBehaviour
{
	public virtual void show()
	{
		OverlayManager.instance().push(gameObject);
		NotificationCenter.DefaultCenter.PostNotification(this, "hideMainToolbar");
	}

	public virtual void onBackBtn()
	{
		OverlayManager.instance().pop(gameObject);
		NotificationCenter.DefaultCenter.PostNotification(this, "showMainToolbar");
		Destroy(gameObject);
	}

	public virtual void onAndroidHome()
	{
		onBackBtn();
	}
}
