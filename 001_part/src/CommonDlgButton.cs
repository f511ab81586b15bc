/*
 * In init, sets a dialog button's label and its shadow label to the same localized text for the
 * given key.
 */
using UnityEngine;

[System.Serializable]
public class CommonDlgButton : MonoBehaviour
{
	public SpriteText buttonName;
	public SpriteText buttonName_shadle;
	
	public virtual void  Start (){
	}
	
	public virtual void  Update (){
	}
	
	public virtual void  init ( string name  ){
		buttonName.Text = Localization.instance.Get(name);
		buttonName_shadle.Text = Localization.instance.Get(name);
	}
}
