/*
 * Leaves the login UI by loading the Boot_android scene.
 */
using UnityEngine;

[System.Serializable]
public class LoginUiScript : MonoBehaviour
{
	public LoginUiScript() : base()
	{
	}

	// Return to main scene
	public virtual void  BackToMainUiScene (){
		Application.LoadLevel( "Boot_android" );
	}
}
