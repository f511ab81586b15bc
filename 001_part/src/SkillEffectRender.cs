/*
 * Switches the attached tk2dAnimatedSprite to a skill clip and remembers the previous clip's name
 * so restoreAnim can replay it; Start sets the skill-effect Z layer.
 */
using UnityEngine;

[System.Serializable]
public class SkillEffectRender : MonoBehaviour {
	public tk2dAnimatedSprite sprite;
	[HideInInspector] public string prevAnimName;
	public void Awake () {
		sprite = (tk2dAnimatedSprite)GetComponent("tk2dAnimatedSprite");
	}
	public void Start () {
		Global.InitZLayer (gameObject, Global.ZLayerType.SKILLEFFECT);
	}
	public void Update () {}
	
	public virtual void playAnim (string anim) {
		string name = anim;
		prevAnimName = sprite.anim.clips[sprite.clipId].name;
		sprite.Stop ();
		sprite.Play (name);
	}
	
	public virtual void restoreAnim () {
		sprite.Play (prevAnimName);
	}
}
