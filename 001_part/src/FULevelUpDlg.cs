/*
 * Level-up popup that shows the promoted fight units one at a time. Init stores the list and the
 * callback and shows the first unit. Each click then shows the next unit until none remain, at
 * which point the callback runs and the popup destroys itself. A glow object rotates continuously
 * behind the icon.
 */
using UnityEngine;
using System;
using Boo.Lang;
[System.Serializable]
public class FULevelUpDlg : MonoBehaviour {
	private FightUnit[] fus ;
	/// <summary>
	/// Index of the next unit to display. SetData advances it after each display.
	/// </summary>
	private int fusIndex = 0;
	private GameObject fusObject;
	private float lightSpeed = 30;
	
	public SpriteText _unitsText ;
	public SpriteText _levelText ;
	public GameObject relief;
	public ICallable cbFunc ;
	public GameObject reliefLight;
	
	public virtual  void Start () {
		Global.InitZLayer(gameObject,Global.ZLayerType.Default);
	}
	
	public virtual void Update (){
		
		// The glow spins at 30 degrees per second, independent of frame rate.
		reliefLight.transform.Rotate(0, 0, lightSpeed * Time.deltaTime);
	}
	
	public virtual void Init ( FightUnit[] fuUpList ,   ICallable callback ) {
		fusIndex = 0;
		fus = fuUpList;
		cbFunc = callback;
		SetData();
	}
	
	public virtual void OnClickDown () {
		// With two units: Init shows index 0, the first click shows index 1, and the second click
		// finds fusIndex equal to 2 and closes the popup.
		if(fusIndex < fus.Length)
		{
			SetData();
		}
		else
		{
			cbFunc.Call(new object[0]);
			UnityEngine.Object.Destroy (gameObject);
		}
	}
	private void SetData(){
		// Destroys the previous unit's icon so that only one icon exists at a time.
		if(fusObject != null)UnityEngine.Object.Destroy(fusObject);

		GameObject itemIconPrefab = (GameObject) Resources.Load("homeDecors/Defalt_decor") ; 
		string iconSprite = "headicon_" + fus[fusIndex].s_typeID;
		
		int i = 0;
		Transform tf = null;
		// If no child is named "Sprite", tf is left at the last child checked.
		for(i = 0 ; i < itemIconPrefab.transform.childCount; i++ )
		{
			tf = itemIconPrefab.transform.GetChild( i );
			if( "Sprite" == tf.name ){
				break;
			}
		}
		tk2dSprite iconSp = tf.GetComponent( "tk2dSprite" ) as tk2dSprite ;
		// The sprite is set on the loaded prefab before it is instantiated, so the new copy
		// carries that sprite id.
		iconSp.spriteId = iconSp.GetSpriteIdByName(  iconSprite )  ;
		
		fusObject = (GameObject) UnityEngine.Object.Instantiate(itemIconPrefab);
		fusObject.transform.parent = relief.transform;
		fusObject.transform.localPosition = new Vector3(70,20,-2);
		// Zeroing the child positions stacks the icon parts on the instance's origin.
		for ( i = 0; i < fusObject.transform.childCount; i++ )
			fusObject.transform.GetChild( i ).localPosition = new Vector3( 0, 0, 0 );
		
		_unitsText.Text = fus[fusIndex].def._name ;
		_levelText.Text = String.Empty+fus[fusIndex].lv ;
		fusIndex++;
	}
	
	public virtual void Main () {}
}
