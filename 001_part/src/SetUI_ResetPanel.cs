/*
 * Erases the player's progress on RESET by clearing the account, messages, game references and
 * tutorial object, then reloads the Boot_android level.
 */
using UnityEngine;

[System.Serializable]
public class SetUI_ResetPanel : MonoBehaviour
{
	public SpriteText text;


	public virtual void Start()
	{
		text.Text = "Tap on RESET to erase your progress and restart.";
	}

	public virtual void onPanelResetBtnClick()
	{
		AnalyticsReporter.reportEvent("account_reset_clicked");
		Account.reset();
		MsgManager.instance.reset();

		Game.instance.myNation = null;
		Game.instance.currentNation = null;
		Game.instance.attackContext = null; 

		if(null != TotrialCenter.instance.gameObject)
			Object.DestroyObject(TotrialCenter.instance.gameObject);

		Application.LoadLevel( "Boot_android" );
	}
}
