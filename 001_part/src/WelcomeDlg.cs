/*
 * Init shows the given name. Continue asks TotrialCenter for step1 and Skip asks it to skip, and
 * each then destroys the dialog.
 */
using UnityEngine;

[System.Serializable]
public class WelcomeDlg : MonoBehaviour
{
	public SpriteText txtName;

	public virtual void Init(string name)
	{
		txtName.Text = name;
	}

	public virtual void onContinueBtnClick()
	{
		TotrialCenter.instance.step1();

		Destroy(this.gameObject);
	}

	public virtual void onSkipBtnClick()
	{
		TotrialCenter.instance.skip();

		Destroy(this.gameObject);
	}
}
