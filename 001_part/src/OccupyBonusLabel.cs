/*
 * Puts a label showing a whole-number bonus on a parent transform, using a prefab loaded from
 * Resources.
 */
using UnityEngine;
[System.Serializable]
public class OccupyBonusLabel : MonoBehaviour
{
public SpriteText label;
public virtual void setData(int _amount){
	 label.text = " "+_amount;
}
public virtual void resetColor(){
	var s = (tk2dSprite)this.gameObject.GetComponent("tk2dSprite");
	s.color = new Color(1,1,1,1);
	s.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,1));
}
public static OccupyBonusLabel show(float amount,Transform parent){
	// A zero amount creates nothing and returns null, so callers must check for null.
	if(amount!=0){
		var obj = (GameObject)Resources.Load("headicon/OccupyBonusLabel");
		var effect = (OccupyBonusLabel)GameObject.Instantiate(obj).GetComponent("OccupyBonusLabel");
		effect.transform.parent = parent;
		effect.transform.localPosition = new Vector3(0,100,-5000);
		// The cast cuts off the fraction, so 2.7 shows as 2.
		effect.setData((int)amount);
		return effect;
	}
	return null;
}
}
