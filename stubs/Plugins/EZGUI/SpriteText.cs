// Stands in for EZ GUI's SpriteText (a text label: its string, colour and size; nothing is drawn).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public enum Alignment_Type { Left, Center, Right }
    public Alignment_Type alignment;
    public float maxWidth;
    public string text = "";
    public Color color = Color.white;
    public float characterSize = 1f;
    public bool password;

    public string Text { get => text; set => text = value ?? ""; }
    public Color Color { get => color; set => color = value; }
    public void SetCharacterSize(float size) => characterSize = size;
    public void forceUpdate() { }
}
