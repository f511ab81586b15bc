/*
 * Checks the entered email address, sends it through HTTPHelper.changeEmail and reports the
 * server's reply in a newly created OopsDlg.
 */
using UnityEngine;

[System.Serializable]
public class SetUI_EmailPanel : MonoBehaviour{
	public SpriteText txtNewEmail;

	private Account account{
		get{
			return Account.instance;
		}
	}

	public virtual void onChangeEmailBtn()
	{		
		string player_id = Account.instance.player_id;		
		string email = txtNewEmail.Text;
		changeEmail(player_id , email);		
		
	}

	private void changeEmail(string player_id, string email)
	{		
		string strError = null; 			
		strError = checkEmail();
		
		if (null != strError)
		{
			this.createOopsDlg().setText(strError);
			return;
		}			
		
		HTTPHelper.instance.changeEmail(player_id, email, ChangeEmailDelegate);
	}
	
	/// <summary>
	/// An empty field passes and is sent as is. Otherwise the address needs an alphanumeric first
	/// and last character before the @, dot-separated domain labels, and a final part of 2 to 9
	/// letters.
	/// </summary>
	private string checkEmail()
	{
		if (string.Empty != txtNewEmail.Text &&
			false == System.Text.RegularExpressions.Regex.IsMatch( 
				txtNewEmail.Text,
				@"^([0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$" ) )			
		{			
			return Localization.instance.Get("invalid_email");
		}
		
		return null;
	}
	
	private void ChangeEmailDelegate(WebRequest req)  
    {  	
		string code = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
		
		Log.Debug( "REQ #"+req.seq+" createplayer Finished "+req.www.Response.DataAsText );
		Log.Debug( code );
		// Code "0" sets account.state to 3 and saves; code "10" reports that the address is
		// already used.
		if ("0" == code)
		{
			account.state = 3;
			account.save();
			
			this.createOopsDlg().setText("Email successfully changed", false);
			
		}else if("10" == code){
			this.createOopsDlg().setText("Email already exists");
		}else{
			this.createOopsDlg().setText("Failed to change email");
		}
	 }
	
	private OopsDlg createOopsDlg() 
	{
		GameObject go = Instantiate( Resources.Load( "OopsDlg" ) as Object ) as GameObject;
		return go.GetComponent("OopsDlg") as OopsDlg;
	}
}
