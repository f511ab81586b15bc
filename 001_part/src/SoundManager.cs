/*
 * getInstance lazily creates one SoundManager on an object kept with DontDestroyOnLoad, with an
 * effect source muted according to SettingData. Clips are loaded by the enum value's name, so each
 * enum name must match a file under Sounds. Mute calls both store the setting and apply it to the
 * live source.
 */
using UnityEngine;

// Plays the clips in Resources/Sounds/<name>. Music plays on a scene object (home_bg_music, battle_bg_music)
// that the scenes stop by name; effects play on the manager's own source, which lives across scenes.
public class SoundManager : MonoBehaviour
{
	public enum Musics { WORLD, BATTLE_MUSIC }

	public enum Effects
	{
		GO, READY, T392_Video_Ad, T372_Button_beat, BULLET_HIT, MISSILE_HIT, BIG_DEAD, SMALL_DEAD, BULLET_F, MISSILE_F,
		BATTLE_VICTORY, BATTLE_DEFEAT, TAP_CONE, TAP_BADGE, COIN_TAILOR, CLICK, initStrong1, levelup
	}

	private static SoundManager _instance;
	private AudioSource effectSource;
	private AudioSource musicSource;

	public static SoundManager getInstance()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("SoundManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<SoundManager>();
			_instance.effectSource = go.AddComponent<AudioSource>();
			// The effect mute setting is read only here, at creation; later changes reach the
			// source through muteEffect.
			_instance.effectSource.mute = SettingData.instance.isEffectMuted;
		}
		return _instance;
	}

	private static AudioClip clip(string name)
	{
		return Resources.Load("Sounds/" + name, typeof(AudioClip)) as AudioClip;
	}

	public void playMusic(Musics music)
	{
		// The previous music is stopped first, so switching between world and battle leaves only
		// one track playing.
		if (musicSource != null) musicSource.Stop();
		string name = music == Musics.WORLD ? "home_bg_music" : "battle_bg_music";
		GameObject go = GameObject.Find(name);
		if (go == null) go = new GameObject(name);
		musicSource = go.GetComponent<AudioSource>();
		if (musicSource == null) musicSource = go.AddComponent<AudioSource>();
		// The clip is named after the enum, not the object: Musics.WORLD loads Sounds/WORLD onto
		// home_bg_music.
		musicSource.clip = clip(music.ToString());
		musicSource.loop = true;
		musicSource.mute = SettingData.instance.isMusicMuted;
		musicSource.Play();
	}

	public void playEffect(Effects effect)
	{
		AudioClip c = clip(effect.ToString());
		// An effect whose clip is missing is skipped silently.
		if (c != null) effectSource.PlayOneShot(c);
	}

	public void muteMusic(bool mute)
	{
		SettingData.instance.isMusicMuted = mute;
		// Before any music has played, musicSource is null; the setting is still saved, and the
		// next playMusic applies it.
		if (musicSource != null) musicSource.mute = mute;
	}

	public void muteEffect(bool mute)
	{
		SettingData.instance.isEffectMuted = mute;
		effectSource.mute = mute;
	}
}
