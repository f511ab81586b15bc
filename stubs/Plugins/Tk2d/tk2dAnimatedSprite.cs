// Stands in for 2D Toolkit's sprite animation (tk2dAnimatedSprite, tk2dSpriteAnimation, clips and frames).
using System;
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public int GetClipIdByName(string name)
    {
        for (int i = 0; clips != null && i < clips.Length; i++)
            if (clips[i] != null && clips[i].name == name) return i;
        return -1;
    }
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    /// <summary>
    /// Only Loop and Once exist in this stub; 2D Toolkit's clips also have other wrap modes, such
    /// as PingPong and Single.
    /// </summary>
    public enum WrapMode { Loop, Once }
    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30;
    public WrapMode wrapMode = WrapMode.Loop;
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public int spriteId;
    public bool triggerEvent;
    public string eventInfo;
    public int eventInt;
}

public class tk2dAnimatedSprite : tk2dSprite
{
    public tk2dSpriteAnimation anim;
    public int clipId;
    public Action<tk2dAnimatedSprite, int> animationCompleteDelegate;
    public Action<tk2dAnimatedSprite, tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame, int> animationEventDelegate;
    tk2dSpriteAnimationClip playing;
    float clipTime;
    int frame = -1;

    public int GetClipIdByName(string name) => anim != null ? anim.GetClipIdByName(name) : -1;

    public void Play() => Play(clipId);
    public void Play(string name)
    {
        int id = GetClipIdByName(name);
        if (id == -1) Debug.LogWarning("tk2dAnimatedSprite: no clip " + name);
        else Play(id);
    }

    void Play(int id)
    {
        if (anim == null || id < 0 || id >= anim.clips.Length) return;
        clipId = id;
        playing = anim.clips[id];
        clipTime = 0;
        frame = -1;
        SetFrame(0);
    }

    public void Stop() => playing = null;

    void SetFrame(int f)
    {
        if (f == frame || playing.frames.Length == 0) return;
        frame = f;
        var fr = playing.frames[f];
        spriteId = fr.spriteId;
        if (fr.triggerEvent && animationEventDelegate != null) animationEventDelegate(this, playing, fr, f);
    }

    void Update()
    {
        if (playing == null) return;
        clipTime += Time.deltaTime * playing.fps;
        int n = playing.frames.Length, f = (int)clipTime;
        if (playing.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop && n > 0) { SetFrame(f % n); return; }
        if (f < n) { SetFrame(f); return; }
        playing = null;
        if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
    }
}
