/*
 * Shows one settings panel at a time. SwitchPanelOn maps a SettingType to one of five panel
 * objects, and showCurPanel puts that panel at its local origin while moving the other four to
 * local x 2000.
 */
using UnityEngine;

public class SetUI_PanelManager : MonoBehaviour {
	public GameObject objSound;
	public GameObject objChangeName;
	public GameObject objChangePassword;
	public GameObject objLogout;
	public GameObject objReset;

	public void SwitchPanelOn(SettingUI.SettingType  type)
    {
        // E_MAIL has no case here, so it leaves every panel where it was.
        switch((SettingUI.SettingType)type)
        {
            case SettingUI.SettingType.SOUND:
                showCurPanel(objSound);
                break;
            case SettingUI.SettingType.CHANGENAME:
                showCurPanel(objChangeName);
                break;
            case SettingUI.SettingType.CHANGEPASSWORD:
                showCurPanel(objChangePassword);
                break;
            case SettingUI.SettingType.LOGOUT:
                showCurPanel(objLogout);
                break;
            case SettingUI.SettingType.RESET:
                showCurPanel(objReset);
                break;
        }
    }

    /// <summary>
    /// Each of the five panels is compared with obj in turn and placed either at the origin or at x
    /// 2000. An obj that matches none of them, null included, sends all five aside.
    /// </summary>
    public void showCurPanel(GameObject obj)
    {
        if (obj == objSound) {
            objSound.transform.localPosition = new Vector3 (0, 0, 0) ;
        } else {
            objSound.transform.localPosition = new Vector3 (2000, 0, 0) ;
        }
        if (obj == objChangeName) {
            objChangeName.transform.localPosition = new Vector3 (0, 0, 0) ;
        } else {
            objChangeName.transform.localPosition = new Vector3 (2000, 0, 0) ;
        }
        if (obj == objChangePassword) {
            objChangePassword.transform.localPosition = new Vector3 (0, 0, 0) ;
        } else {
            objChangePassword.transform.localPosition = new Vector3 (2000, 0, 0) ;
        }
        if (obj == objLogout) {
            objLogout.transform.localPosition = new Vector3 (0, 0, 0) ;
        } else {
            objLogout.transform.localPosition = new Vector3 (2000, 0, 0) ;
        }
        if (obj == objReset) {
            objReset.transform.localPosition = new Vector3 (0, 0, 0) ;
        } else {
            objReset.transform.localPosition = new Vector3 (2000, 0, 0) ;
        }
    }
}
