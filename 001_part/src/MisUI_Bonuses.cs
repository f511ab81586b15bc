/*
 * Builds a horizontal row of reward cells for a mission. Init removes the old cells, then adds one
 * cell for each resource in the bonus hashtable, followed by one for each map item. A single
 * running index is shared by both loops, so map items follow the resources in the same row. Cells
 * are kept in the untyped cells array so that Clear can destroy them later.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class MisUI_Bonuses : MonoBehaviour
{
    public Vector3 startPos;

    public int offsetLength;

    public Array cells;

    public MisUI_Bonuses()
    {
        cells = new Array();
    }

    public virtual void Init(Mission mis)
    {
        Clear();
        Hashtable hashtable = mis.def.bonus.GetHashtable();
        int num = 0;
        string str;
        // Hashtable key order is not defined, so the order of resource cells can vary between
        // runs.
        for (IEnumerator enumerator = hashtable.Keys.GetEnumerator(); enumerator.MoveNext(); )
        {
            object obj = enumerator.Current;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof (string));
            str = (string) obj;
            MisUI_Bonuses ms = this;
            string n = str;
            int num2 = RuntimeServices.UnboxInt32(hashtable[str]);

            ms.AddBonus(n, num2, num, false);
            num = num + 1;
            // Keeps the loop variable in step with UnityScript's enumerator handling; here the
            // loop only reads the hashtable.
            UnityRuntimeServices.Update(enumerator, str);
        }
        // mdItems may be null, in which case only resource cells are made.
        if (!ReferenceEquals(null, mis.def.bonus.mdItems))
        {
            for (int index = 0; index < mis.def.bonus.mdItems.Length; index++)
            {
                MisUI_Bonuses misUIBonuse = this;
                string str1 = mis.def.bonus.mdItems[index].typeId;
                int num2 = mis.def.bonus.mdItems[index].count;
                int num1 = num;
                num = num + 1;
                misUIBonuse.AddBonus(str1, num2, num1, true);
            }
        }
    }

    public virtual void AddBonus(string name, int amount, int index, bool isMdItem)
    {
        var obj = (GameObject) Resources.Load("bonusCell");
        var misUIBonusCell = (MisUI_BonusCell) Instantiate(obj).GetComponent(typeof (MisUI_BonusCell));
        misUIBonusCell.transform.parent = transform;
        // Cell x = startPos.x + offsetLength × index; with startPos.x = 10 and offsetLength = 100,
        // index 2 sits at x = 210.
        misUIBonusCell.transform.localPosition = new Vector3(startPos.x + offsetLength*index, startPos.y, startPos.z);
        misUIBonusCell.Init(name, amount, isMdItem);
        cells.push(misUIBonusCell.gameObject);
    }

    public virtual void Clear()
    {
        // Destroys the cells from last to first, coercing each untyped entry to GameObject, then
        // empties the array so the next Init starts at index 0.
        for (int i = cells.Count - 1; 0 <= i; i--)
        {
            object gameObject = cells[i];
            if (!(gameObject is GameObject))
                gameObject = RuntimeServices.Coerce(gameObject, typeof (GameObject));
            var goCell = (GameObject) gameObject;
            DestroyObject(goCell);
        }
        cells.clear();
    }
}
