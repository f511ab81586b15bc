/*
 * Fades a logo in by tweening its material's _Cutoff from 0.025 to 1 over two seconds, but only
 * the first time in the process. Because firstEnter is static, later instances set the cutoff to 1
 * at once. On that first entry, Start pushes the children to z 5, and Update brings them back to z
 * −1 from 2.5 s on.
 */
using UnityEngine;

[System.Serializable]
public class LoadingEffect : MonoBehaviour
{
	public tk2dSprite logo;
	
	[System.NonSerialized]
	public static bool firstEnter = true;
	
	private float passtime = 0;
	
	public virtual void  Start (){
		Log.Debug("start");
		if(firstEnter == false)
		{
			setCutoff(1);
			return;
		}
		
		foreach (Transform child in gameObject.transform) {
			child.position = new Vector3(child.position.x, child.position.y, 5);
		}
	}
	
	public virtual void  Update (){
		passtime += Time.deltaTime;
		
		// From 0.5 s on, the flag starts the 2 s fade once. After 2.5 s,
		// children move to z -1 every frame.
		if(0.5f <= passtime && firstEnter == true)
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 0.025f, "to", 1f, "time", 2f, "onupdate", "setCutoff", "onupdatetarget", gameObject));
			firstEnter = false;
		}else if(2.5f <= passtime)
			foreach (Transform child in gameObject.transform) {
				child.position = new Vector3(child.position.x, child.position.y, -1);
			}
	}
	
	public virtual void  setCutoff ( float a  ){
		Renderer renderer = logo.GetComponent<Renderer>();
		Material material = renderer.material;
		material.SetFloat("_Cutoff", a);
	}
}
