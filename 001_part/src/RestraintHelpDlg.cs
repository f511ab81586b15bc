/*
 * Fills four labels with the localized air strike and fighting spirit descriptions for levels 1
 * and 2, and closes the dialog by destroying its object when OK is clicked.
 */
using UnityEngine;

[System.Serializable]
public class RestraintHelpDlg : MonoBehaviour
{
	public SpriteText skill1_1; 
	public SpriteText skill1_2; 
	public SpriteText skill2_1; 
	public SpriteText skill2_2; 

	public virtual void Start	()
	{
		// All four labels are left unfilled when skill1_1 is unset.
		if (null != skill1_1)
		{
			skill1_1.Text = string.Format(Localization.instance.Get("air_strike_desc"), 1, 25); 
			skill1_2.Text = string.Format(Localization.instance.Get("air_strike_desc"), 2, 50); 

			skill2_1.Text = string.Format(Localization.instance.Get("fighting_spirit_desc"), 1, 2); 
			skill2_2.Text = string.Format(Localization.instance.Get("fighting_spirit_desc"), 2, 5); 
		}
	}

	public virtual void OnOkBtnClicked()
	{
		Destroy(this.gameObject);
	}
}
