/*
 * Floating critical-hit label with reward balloons. getInstance lazily builds one shared instance
 * from a Resources prefab. setData stores reward amounts, and effect attaches the label to a
 * target and starts a value tween from 0 to 1. The tween's start callback shows a balloon for each
 * positive reward, its update callback raises and fades the label, and its completion callback
 * destroys it.
 */
using UnityEngine;
[System.Serializable]
public class CriticalEffect : MonoBehaviour {
	[System.NonSerialized]
	static public CriticalEffect _instance;
	
	public SpriteText	txt ;
	
	private int res0 = 0;
	private int res1 = 0;
	private int res2 = 0;
	private int res3 = 0;
	private int coin = 0;
	private int xp = 0;
	private Transform trans;
	public static CriticalEffect getInstance(){
		// After completeEff destroys the object, Unity's overloaded null check treats the
		// destroyed component as null, so the next call builds a fresh instance.
		if(null == _instance){
			GameObject prefab = (GameObject) Resources.Load("garderelPrefab/Critical") ;
			GameObject instance = (GameObject) Object.Instantiate(prefab);
			_instance = instance.GetComponent("CriticalEffect") as CriticalEffect;
		}
		return _instance;
	}
	public virtual void effect(Transform obj){
		if(null == obj){
			Log.DebugError ("run : obj is null");
		}else{
			trans = obj;
			// Hiding everything and then re-enabling only the root keeps the children invisible
			// until the first tween update turns them back on.
			gameObject.SetActiveRecursively(false);
			gameObject.active = true;
			gameObject.transform.parent = obj;
			gameObject.transform.localPosition = new Vector3(30, 140, -10);
			// The tween runs 1.5 s after a 0.2 s delay, and its callbacks are invoked by method
			// name on this object, so renaming those methods breaks the effect.
			iTween.ValueTo(gameObject,iTween.Hash(
			                                      "from", 0,
			                                      "to", 1,
			                                      "time", 1.5f,
			                                      "delay", 0.2f,
			                                      "easetype", "linear",
			                                      "onupdate", "updateEff",
			                                      "oncomplete",  "completeEff",
			                                      "onstart",  "onstartFunction"
			                                      ));
		}
	}
	
	private void updateEff(float v){
		gameObject.SetActiveRecursively(true);
		// The label rises from y = 140 to y = 220 as v goes from 0 to 1. For example, v = 0.5
		// gives y = 180 and alpha 0.5.
		float x=140+v*80;
		Vector3 pos = gameObject.transform.localPosition;
		pos.y = x;
		gameObject.transform.localPosition = pos;
		
		txt.color.a = 1-v;
	}
	
	private void completeEff(){
		Object.Destroy(gameObject);
	}
	private void onstartFunction(){
		// Every balloon appears at the same offset from the target, using the target stored by
		// effect. The amounts come from setData, which therefore has to run before the tween
		// starts.
		if(res0 > 0)HeadBalloonAmountLabel.show("res0", res0, trans.position + new Vector3(10, 140, -2), new Vector3(0.5f,0.5f,1));
		if(res1 > 0)HeadBalloonAmountLabel.show("res1", res1, trans.position + new Vector3(10, 140, -2), new Vector3(0.5f,0.5f,1));
		if(res2 > 0)HeadBalloonAmountLabel.show("res2", res2, trans.position + new Vector3(10, 140, -2), new Vector3(0.5f,0.5f,1));
		if(res3 > 0)HeadBalloonAmountLabel.show("res3", res3, trans.position + new Vector3(10, 140, -2), new Vector3(0.5f,0.5f,1));
		if(coin > 0)HeadBalloonAmountLabel.show("coin", coin, trans.position + new Vector3(10, 140, -2), new Vector3(0.5f,0.5f,1));
		if(xp > 0)HeadBalloonAmountLabel.show("xp", xp, trans.position + new Vector3(10, 140, -2), new Vector3(0.5f,0.5f,1));
	}
	public virtual void setData( BattleBonusDef bonus ){
		// Only positive bonus values overwrite the stored amounts, so a zero or negative value
		// leaves the earlier amount in place. That earlier amount starts at 0.
		if(bonus.res0 > 0)res0 = bonus.res0;
		if(bonus.res1 > 0)res1 = bonus.res1;
		if(bonus.res2 > 0)res2 = bonus.res2;
		if(bonus.res3 > 0)res3 = bonus.res3;
		if(bonus.coin > 0)coin = bonus.coin;
		if(bonus.xp > 0)xp = bonus.xp;
	}
	
	public virtual void Main () {}
}
