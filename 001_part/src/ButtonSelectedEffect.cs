/*
 * Toggles a button's frame and word sprites between grey and yellow variants to mark the selected
 * button.
 */
using UnityEngine;

public class ButtonSelectedEffect : MonoBehaviour {

	public tk2dSprite frame;
	public tk2dSprite word;
	public bool isSelected = false;
	
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
	
	}
	
	public void selectedSwitch(bool value) {
		isSelected = value;
		if(value) {
			// The sprite name comes from the GameObject's name with the color word replaced, so
			// objects must be named after their sprite.
			frame.spriteId =  frame.GetSpriteIdByName(frame.gameObject.name.Replace("grey","yellow"));
			word.spriteId =  word.GetSpriteIdByName(word.gameObject.name.Replace("grey","yellow"));
		}else if(!value) {
			frame.spriteId =  frame.GetSpriteIdByName(frame.gameObject.name.Replace("yellow","grey"));
			word.spriteId =  word.GetSpriteIdByName(word.gameObject.name.Replace("yellow","grey"));
		}
	}
	
	
	
	public void Main () {}
}
