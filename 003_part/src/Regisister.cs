/*
 * Slides the Login and BG objects together to a new world Y over 0.5 seconds with iTween, and back
 * to the Y that Login had in Start.
 */
using UnityEngine;

public class Regisister : BaseInputUI
{
	private float movedY;
	private float baseY;

	private const float constY = 550;
	private float totalY = constY;
	public GameObject Login;
	public GameObject BG;

	public void Start()
	{
		baseY = Login.transform.position.y;
	}

	public override void MovedBy (float curY)
	{
		// Example: baseY 100 and curY 300 give 550 - 300 + 100 = 350; a larger curY moves the
		// objects lower.
		movedY = totalY - curY + baseY;
		Move (movedY);
	}

	public override void MoveBack ()
	{
		Move (baseY);
	}

	private void Move(float ty)
	{
		iTween.MoveTo (Login, new Vector3 (Login.transform.position.x, ty, Login.transform.position.z), 0.5f);
		iTween.MoveTo (BG, new Vector3 (BG.transform.position.x, ty, BG.transform.position.z), 0.5f);
	}

	public void backToFirstEnterScene ()
	{
		Application.LoadLevel ("Boot_android");
	}
}
