/*
 * Spawns a floating "+amount" gain label with an icon. show instantiates the prefab, parents it
 * under the map when there is one, and sets position and scale. setData then picks a named sprite
 * and text color for coin, res0 to res3 and xp, or builds a factory object for any other type.
 * Start launches a 2 s rise of 100 units plus a fade, and the object destroys itself when the move
 * ends.
 */
using UnityEngine;

[System.Serializable]
public class HeadBalloonAmountLabel : MonoBehaviour {
	public SpriteText label;
	public tk2dSprite icon;
	public GameObject iconOther;
	private string type;
	private float amount;
	private Color color;

	public virtual void Start () {
		this.fly();
	}
	
	public virtual void setData (string _type, float _amount) {
		this.type = _type;
		this.amount = _amount;
		switch (_type) {
			case "coin":
				this.icon.spriteId = this.icon.GetSpriteIdByName("headicon_coin");
				
				this.color = new Color(1, 0.8f, 0, 1);
				break;
			case "res0":
				this.icon.spriteId = this.icon.GetSpriteIdByName("headicon_res0");
				
				this.color = new Color(0.42f, 0.73f, 0.34f, 1);
				break;
			case "res1":
				this.icon.spriteId = this.icon.GetSpriteIdByName("headicon_res1");
				
				this.color = new Color(0.89f, 0.86f, 0.33f, 1);
				break;
			case "res2":
				this.icon.spriteId = this.icon.GetSpriteIdByName("headicon_res2");
				
				this.color = new Color(0.73f, 0.93f, 0.99f, 1);
				break;
			case "res3":
				this.icon.spriteId = this.icon.GetSpriteIdByName("headicon_res3");
				
				this.color = new Color(0.74f, 0.75f, 0.75f, 1);
				break;
			case "xp":
				this.icon.spriteId = this.icon.GetSpriteIdByName("headicon_xp");
				
				this.color = new Color(0.89f, 0.86f, 0.33f, 1);
				break;
			// Any other type is treated as an object id. The factory creates its model under the
			// icon, the id's first two characters choose its scale and offset, and the tk2d icon
			// component is destroyed so only the model shows.
			default:
				this.iconOther = MyFactory.instance.createGameObject(_type, 1);
				this.iconOther.name = "HeadBalloonAmountIcon";
				this.iconOther.transform.parent = this.icon.transform;
				this.iconOther.transform.localPosition = new Vector3(0, 0, 0);
				// Substring(0, 2) needs a type at least two characters long.
				string head = _type.Substring(0, 2);
				if (head == "FU" || head == "OB") {
					this.iconOther.transform.localScale = new Vector3(1.5F, 1.5F, 1.5F);
					this.iconOther.transform.localPosition = new Vector3(-30, 0, 0);
				}else if (head == "Vo") {
					this.iconOther.transform.localScale = new Vector3(0.8F, 0.8F, 0.8F);
					this.iconOther.transform.localPosition = new Vector3(-10, 30, 0);
				}
				this.color = new Color(0.89f, 0.86f, 0.33f, 1);
				Destroy(this.icon);
				// With the field null, UpdateFade skips the icon and fades only the label.
				this.icon = null;
				break;
		}
		this.label.color = this.color;
		this.label.text = "+" + amount;
	}
	
	public virtual void fly () {
		float _time = 2;
		iTween.MoveBy(this.gameObject, iTween.Hash("amount", new Vector3(0, 100, 0), "time", _time, "easeType", "linear", "onComplete", "flyComplete"));
		// With the 2 s flight the fade starts after about 0.67 s and lasts about 1.33 s, so it
		// ends together with the move.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "delay", _time / 3, "time", _time / 1.5f, "easetype", "linear", "onupdate", "UpdateFade"));
	}
	
	private void UpdateFade(float value) {
		this.label.color.a = value;
		this.label.forceUpdate();
		if (this.icon) {
			Color iconColor = this.icon.color;
			iconColor.a = value;
			this.icon.color = iconColor;
		}
	}
	
	public virtual void flyComplete () {
		Destroy(this.gameObject);
	}

	public static void show (string type, float amount, Vector3 pos) {
		HeadBalloonAmountLabel.show(type, amount, pos, Vector3.one);
	}
	
	public static void show (string type, float amount, Vector3 pos, Vector3 scale) {
		GameObject go = (GameObject)Resources.Load("headicon/HeadBalloonAmountLabel");
		HeadBalloonAmountLabel balloonLabel = (HeadBalloonAmountLabel)((GameObject) UnityEngine.Object.Instantiate(go)).GetComponent("HeadBalloonAmountLabel");
		if(MapManager.instance != null)
		balloonLabel.transform.parent = MapManager.instance.transform;
		// The label sits 0.1 along z from the given point; scale replaces the prefab's scale, and
		// the short overload passes Vector3.one.
		balloonLabel.transform.position = pos + new Vector3(0, 0, 0.1f);
		balloonLabel.transform.localScale = scale;
		balloonLabel.setData(type, amount);
	}
}
