/*
 * Shows one mission reward as either a 2D sprite with an amount or, for map items, a building
 * model drawn under the cell. Each init path first removes any model left from an earlier call, so
 * a cell can be re-initialised.
 */
using System;
using UnityEngine;

[Serializable]
public class MisUI_BonusCell : MonoBehaviour
{
    public tk2dSprite picture;
    public SpriteText amountText;
    public GameObject mdObject;

    public virtual void Init(string picName, int amount, bool isMdItem)
    {
        MisUI_BonusCell cell = this;
        if (!isMdItem)
            cell._init(picName, amount);
        else
            cell._init(new ItemBatch(picName, amount));
    }

    private void _init(ItemBatch mdItem)
    {
        if (null != mdObject)
            DestroyObject(mdObject);

        // The sprite is hidden for map items; when the type prefix is not one of the four building
        // prefixes, only the count is shown.
        picture.gameObject.SetActiveRecursively(false);

        MapDecor mapDecor = null;
        // typeId needs at least two characters, or Substring throws.
        string str = mdItem.typeId.Substring(0, 2);
        if ("OB" == str || "GB" == str || "MB" == str || "RB" == str)
        {
            mapDecor = MyFactory.instance.drawABuilding(mdItem.typeId);
            if (null != mapDecor)
            {
                mdObject = mapDecor.gameObject;
                mdObject.transform.parent = transform;
                // The drawn building is parented to this cell and set 15 units below its centre.
                mdObject.transform.localPosition = new Vector3(0, -15, 0);
            }
        }

        amountText.text = mdItem.count.ToString();
    }

    private void _init(string picName, int amount)
    {
        if (null != mdObject)
            DestroyObject(mdObject);

        picture.gameObject.SetActiveRecursively(true);
        // The "xp" reward uses the "star" sprite, because picName is used as a sprite name.
        if (picName == "xp")
            picName = "star";
        picture.spriteId = picture.GetSpriteIdByName(picName);
        amountText.text = amount.ToString();
    }
}
