/*
 * Shows music and sound-effect On/Off buttons in pairs, with one button of each pair active. Start
 * reads the muted flags from SettingData, and each change method tells SoundManager to mute or
 * unmute and then swaps the pair.
 */
using UnityEngine;

public class SetUI_SoundPanel : MonoBehaviour {
	public tk2dButton btnMusicOn;
	public tk2dButton btnMusicOff;
	
	public tk2dButton btnEffectOn;
	public tk2dButton btnEffectOff;
	// Use this for initialization
	public void Start () {

		// A muted flag shows the Off button; otherwise the On button is shown.
		if (SettingData.instance.isMusicMuted) {
			btnMusicOn.gameObject.SetActiveRecursively(false);
			btnMusicOff.gameObject.SetActiveRecursively(true);
		}
		else {
			btnMusicOn.gameObject.SetActiveRecursively(true);
			btnMusicOff.gameObject.SetActiveRecursively(false);
		}
		if (SettingData.instance.isEffectMuted) {
			btnEffectOn.gameObject.SetActiveRecursively(false);
			btnEffectOff.gameObject.SetActiveRecursively(true);
		}
		else {
			btnEffectOn.gameObject.SetActiveRecursively(true);
			btnEffectOff.gameObject.SetActiveRecursively(false);
		}
	}
	
	// Update is called once per frame
	public void Update () {
		
	}

	public void changeMusicToOn()
	{
		// The mute call goes to SoundManager before the buttons change, so the active button
		// matches the state just requested.
		SoundManager.getInstance().muteMusic(false);
		btnMusicOn.gameObject.SetActiveRecursively(true);
		btnMusicOff.gameObject.SetActiveRecursively(false);
	}

	public void changeMusicToOff()
	{
		SoundManager.getInstance().muteMusic(true);
		btnMusicOn.gameObject.SetActiveRecursively(false);
		btnMusicOff.gameObject.SetActiveRecursively(true);
	}

	public void changeEffectToOn()
	{
		SoundManager.getInstance().muteEffect(false);
		btnEffectOn.gameObject.SetActiveRecursively(true);
		btnEffectOff.gameObject.SetActiveRecursively(false);
	}

	public void changeEffectToOff()
	{
		SoundManager.getInstance().muteEffect(true);
		btnEffectOn.gameObject.SetActiveRecursively(false);
		btnEffectOff.gameObject.SetActiveRecursively(true);
	}
}
