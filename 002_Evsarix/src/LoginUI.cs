/*
 * Chooses a start-now layout from the account's login state on Awake, keeps the login panel's
 * starting height from Start, and turns input offsets into target heights for Move.
 */
using UnityEngine;

public class LoginUI : BaseInputUI {
	const float constY=550;
	public GameObject Login;
	public GameObject BG;
	float movedY;
	float baseY;
	float totalY=constY;
	
	// Use this for initialization
	public void Awake () {
		
		switch(Account.instance.state)
		{
		case Account.LoginState.NULL:
		case Account.LoginState.FINISHED_UPDATE:
		case Account.LoginState.ACTIVATED:
		case Account.LoginState.START_NOT_FINISHED:
			
			ShowStartNowUI(true);
			break;
		
		case Account.LoginState.StartNowAnonymous:
			ShowStartNowUI(false);
			break;
		}
	
	}
	
	// Use this for initialization
	public void Start () {
		
		baseY= Login.transform.position.y;
	}
	
	public override void  MovedBy(float curY)
	{
		
		// With totalY 550, baseY 100 and curY 300, the target is 550 - 300 + 100 = 350.
		movedY= totalY-curY+baseY;
		Move(movedY);
			
	}
	public override void  MoveBack()
	{
		Move(baseY);
		
	}
	
	void Move(float ty)
	{
		
	}
	
	void ShowStartNowUI(bool b)
	{
		
		
	}
	
	public void backToSplashScene()
	{
		Application.LoadLevel("Boot_android");
	}
	
}
