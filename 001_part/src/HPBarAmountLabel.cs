/*
 * Spawns a floating damage number. show loads the prefab, parents it under the map when one
 * exists, moves it 2 units toward negative z from the given point and fills in the red-yellow
 * "-amount" text. Start then launches the rise and fade tweens, and the object destroys itself
 * when the move ends.
 */
using UnityEngine;

[System.Serializable]
public class HPBarAmountLabel : MonoBehaviour {
	public SpriteText label;
	private float amount;
	private Color color;

	public virtual void Start () {
		this.fly();
	}

	public virtual void setData (float _amount) {
		this.amount = _amount;
		this.color = new Color(0.89f, 0.86f, 0.33f, 1);
		this.label.color = this.color;
		this.label.text = "-" + amount;
	}

	public virtual void fly () {
		float _time = 3;
		iTween.MoveBy(this.gameObject, iTween.Hash("amount", new Vector3(0, 60, 0), "time", _time, "easeType", "linear", "onComplete", "flyComplete"));
		// The fade waits one third of the 3 s flight (1 s), then runs for 2 s, so alpha reaches 0
		// just as the move completes.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "delay", _time / 3, "time", _time / 1.5f, "easetype", "linear", "onupdate", "UpdateFade"));
	}
	
	private void UpdateFade(float value) {
		this.label.color.a = value;
		this.label.forceUpdate();
	}
	
	public virtual void flyComplete () {
		Destroy(this.gameObject);
	}

	public static void show (float amount, Vector3 pos) {
		GameObject go = (GameObject)Resources.Load("headicon/HPBarAmountLabel");
		HPBarAmountLabel balloonLabel = (HPBarAmountLabel)((GameObject) UnityEngine.Object.Instantiate(go)).GetComponent("HPBarAmountLabel");
		if(MapManager.instance != null)
		balloonLabel.transform.parent = MapManager.instance.transform;
		balloonLabel.transform.position = pos + new Vector3(0, 0, -2);
		balloonLabel.setData(amount);
	}
}
