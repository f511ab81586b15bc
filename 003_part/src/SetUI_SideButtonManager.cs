/*
 * Marks the selected settings tab. Each tab has a normal button and a pressed Down button, and
 * SwitchButtonOn activates the Down button for the chosen SettingType and moves the arrow to that
 * button's height. SwitchShowType records whether the NOT_LOGINED type was passed.
 */
using UnityEngine;

public class SetUI_SideButtonManager : MonoBehaviour {
	public tk2dButton btnSound;
	public tk2dButton btnChangePassword;
	public tk2dButton btnLogout;

	public tk2dButton btnSoundDown;
	public tk2dButton btnChangePasswordDown;
	public tk2dButton btnLogoutDown;

	public tk2dButton btnChangeName;
	public tk2dButton btnChangeNameDown;

	public Transform arrow;
	private bool result;

	public void SwitchShowType(SettingUI.ShowType type)
	{
		// result ends true only for NOT_LOGINED; LOGINED leaves it false.
		result = false;
		switch ((SettingUI.ShowType)type) {
		case SettingUI.ShowType.NOT_LOGINED:
			result = true;
			break;
		}
	}
	
	public void SwitchButtonOn(SettingUI.SettingType  type)
	{
		// Y stays 0 for types without a case, E_MAIL and RESET, so the arrow then moves to world Y
		// 0.
		float Y = 0;
        
		// Every pair is first reset to its normal button, so after the switch at most one Down
		// button is active.
		btnSound.gameObject.SetActiveRecursively(true);
		btnChangeName.gameObject.SetActiveRecursively(true);
		btnChangePassword.gameObject.SetActiveRecursively(true);
		btnLogout.gameObject.SetActiveRecursively(true);
		btnSoundDown.gameObject.SetActiveRecursively(false);
		btnChangeNameDown.gameObject.SetActiveRecursively(false);
		btnChangePasswordDown.gameObject.SetActiveRecursively(false);
		btnLogoutDown.gameObject.SetActiveRecursively(false);
        
		switch((SettingUI.SettingType)type)
		{
		case SettingUI.SettingType.SOUND:
			Y = btnSound.transform.position.y;
			btnSound.gameObject.SetActiveRecursively(false);
            
			btnSoundDown.gameObject.SetActiveRecursively(true);
			break;
		case SettingUI.SettingType.CHANGENAME:
			Y = btnChangeName.transform.position.y;
			btnChangeName.gameObject.SetActiveRecursively(false);
			btnChangeNameDown.gameObject.SetActiveRecursively(true);
			break;
		case SettingUI.SettingType.CHANGEPASSWORD:
			Y = btnChangePassword.transform.position.y;

			btnChangePassword.gameObject.SetActiveRecursively(false);
			
			btnChangePasswordDown.gameObject.SetActiveRecursively(true);
			break;

		case SettingUI.SettingType.LOGOUT:
			Y = btnLogout.transform.position.y;
			btnLogout.gameObject.SetActiveRecursively(false);
			btnLogoutDown.gameObject.SetActiveRecursively(true);
			break;
		}

		Log.Debug ("Y == " + Y);
		// Only Y changes; the arrow keeps its own x and z.
		arrow.transform.position = new Vector3 (arrow.transform.position.x, Y, arrow.transform.position.z);
	}
	
}
