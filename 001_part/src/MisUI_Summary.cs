/*
 * Sets a mission's summary text and its picture, looked up by the definition's pictureID.
 */
using System;

using UnityEngine;

[Serializable]
public class MisUI_Summary : MonoBehaviour
{
    public SpriteText text;

    public tk2dSprite picture;

    public virtual void Init(Mission mis)
    {
        text.Text = mis.def._summary;
        picture.spriteId = picture.GetSpriteIdByName(mis.def.pictureID);
    }
}
