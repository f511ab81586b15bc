/*
 * Shows a skill's energy cost as a negative number, so 5 displays as "-5", and enables or disables
 * its button.
 */
using UnityEngine;

[System.Serializable]
public class SkillCell : MonoBehaviour
{
	
	public tk2dButton btn;
	public SpriteText txt;
	
	public virtual void initEnergyTxt(int energy) { txt.Text = "-" + energy; }
	
	public virtual void setBtnEnable(bool enable) { btn.setDisabled(!enable, true); }
}
