// Stands in for EZ GUI's UITextField, IKeyFocusable, EZKeyboardCommitDelegate, UIManager, UIAnchor and POINTER_INFO; the focus and input events are the project's own.
using System;
using UnityEngine;

public interface IKeyFocusable
{
    void GotFocus();
    void LostFocus();
}

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public struct POINTER_INFO { }

public class UIAnchor : MonoBehaviour { }

public class UIManager : MonoBehaviour
{
    static UIManager s;
    IKeyFocusable focus;

    public static UIManager instance => s != null ? s : (s = new GameObject("UIManager").AddComponent<UIManager>());

    public IKeyFocusable FocusObject
    {
        get => focus;
        set
        {
            if (focus == value) return;
            var old = focus;
            focus = value;
            old?.LostFocus();
            value?.GotFocus();
        }
    }
}

public class UITextField : MonoBehaviour, IKeyFocusable
{
    public delegate void FocusDelegate(UITextField field);
    public delegate void InputHandlerDelegate(string text);
    public event Action onGotFocusEvent, onLostFocusEvent;
    public event InputHandlerDelegate onInputSettingEvent;
    public SpriteText spriteText;
    public bool password;
    string text = "";
    FocusDelegate focusDelegates;
    EZKeyboardCommitDelegate commitDelegates;

    public string Text
    {
        get => text;
        set { text = value ?? ""; if (spriteText != null) spriteText.Text = text; }
    }

    public void AddFocusDelegate(FocusDelegate d) => focusDelegates += d;
    public void AddCommitDelegate(EZKeyboardCommitDelegate d) => commitDelegates += d;

    public void GotFocus()
    {
        focusDelegates?.Invoke(this);
        onGotFocusEvent?.Invoke();
    }

    public void LostFocus() => onLostFocusEvent?.Invoke();

    public void SetInputText(string value)
    {
        Text = value;
        onInputSettingEvent?.Invoke(Text);
    }

    public void Commit() => commitDelegates?.Invoke(this);

    /// <summary>
    /// Focus comes only from Unity's OnMouseUp here, so the field needs a collider, and no
    /// on-screen keyboard opens; EZ GUI's UITextField takes focus through its own pointer handling.
    /// </summary>
    void OnMouseUp() => UIManager.instance.FocusObject = this;
}
