// Stands in for 2D Toolkit's tk2dButton, with the project's additions (setDisabled, ToggleSwitch, buttonToggleSprite).
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);
    public event ButtonHandlerDelegate ButtonPressedEvent, ButtonDownEvent, ButtonUpEvent;
    [HideInInspector] public GameObject targetObject;
    public string messageName = "";
    public string buttonUpSprite = "", buttonDownSprite = "", buttonToggleSprite = "";
    public bool disabled;
    bool toggle, pressed;
    int upId = -1, downId = -1, toggleId = -1;

    public bool ToggleSwitch { get => toggle; set { toggle = value; ShowSprite(); } }

    tk2dBaseSprite Sprite => GetComponent<tk2dBaseSprite>();

    void Start() => UpdateSpriteIds();

    public void UpdateSpriteIds()
    {
        var s = Sprite;
        if (s == null) return;
        upId = s.GetSpriteIdByName(buttonUpSprite);
        downId = s.GetSpriteIdByName(buttonDownSprite);
        toggleId = s.GetSpriteIdByName(buttonToggleSprite);
        ShowSprite();
    }

    void ShowSprite()
    {
        var s = Sprite;
        int id = pressed ? downId : toggle && toggleId != -1 ? toggleId : upId;
        if (s != null && id != -1) s.spriteId = id;
    }

    public void setDisabled(bool value, bool grey = false)
    {
        disabled = value;
        var s = Sprite;
        if (grey && s != null) s.color = value ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
    }

    /// <summary>
    /// Presses here come from Unity's mouse messages, with no press scaling or sound; 2D Toolkit's
    /// button ray-casts from its camera and can scale and play sounds.
    /// </summary>
    void OnMouseDown()
    {
        if (disabled) return;
        pressed = true;
        ShowSprite();
        ButtonDownEvent?.Invoke(this);
    }

    void OnMouseUp()
    {
        if (!pressed) return;
        pressed = false;
        ShowSprite();
        ButtonUpEvent?.Invoke(this);
        if (disabled) return;
        ButtonPressedEvent?.Invoke(this);
        if (targetObject != null && !string.IsNullOrEmpty(messageName)) targetObject.SendMessage(messageName, this);
    }
}
