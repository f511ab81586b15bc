/*
 * Continue asks TotrialCenter for goToStep35 and Skip asks it to skip, and each then destroys the
 * dialog.
 */
using UnityEngine;

[System.Serializable]
public class WelcomeCNDlg : MonoBehaviour
{
	public virtual void onContinueBtnClick()
	{
		TotrialCenter.instance.goToStep35();

		Destroy(this.gameObject);
	}

	public virtual void onSkipBtnClick()
	{
		TotrialCenter.instance.skip();

		Destroy(this.gameObject);
	}
}
