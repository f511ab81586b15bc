/*
 * Button that plays the "attack2" animation on the unit's sprite.
 */
using UnityEngine;

[System.Serializable]
public class test : MonoBehaviour {
	public BattleUnitRender bur;
	public void OnGUI () {
		if(GUI.Button (new Rect(100,100,100,50),"attack2"))
			bur.unitSprite.Play("attack2");
	}
}
