using UnityEngine;

public class SkillPanelStretch : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UpdateTransform();
	}
	
	void UpdateTransform(){
		float aspectRatio = (float)Screen.width / (float)Screen.height;
    	// Below 1.5 (4:3 is 1.33) the panel shrinks to 78%. 16:10 at 1.6 keeps full size.
    	if (aspectRatio < 1.5f) {
    	    transform.localScale = new Vector3(0.78f, 0.78f, 1);
        } else {
    		transform.localScale = Vector3.one;
    	}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
