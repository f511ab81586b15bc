/*
 * Reward row that centres its cells instead of starting them at startPos. Init first collects
 * every resource and map item as a BonusInfo in the bonuses list, then _setCells computes the
 * row's left edge from the count and adds the cells with the fixed spacing. The base Init is not
 * called. bonuses and cells grow together, one entry each per reward, and Clear depends on their
 * counts matching.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;


    [Serializable]
    public class MisUI_Bonuses_Ex : MisUI_Bonuses
    {
        /// <summary>
        /// Plain record of one reward; it is collected before any cell is made, so the total count
        /// is known when positions are computed.
        /// </summary>
        [Serializable]
        public class BonusInfo
        {
            public string name;
            public int amount;
            public bool isMdItem;

            public BonusInfo(string _name, int _amount, bool _isMdItem)
            {
                name = _name;
                amount = _amount;
                isMdItem = _isMdItem;
            }
        }

        private Array bonuses;

        public MisUI_Bonuses_Ex()
        {
            bonuses = new Array();
        }

        /// <summary>
        /// Clear must run before collecting, because it empties the bonuses list left by the
        /// previous Init.
        /// </summary>
        public override void Init(Mission mis)
        {
            MisUI_Bonuses_Ex misUIBonusesEx = this;
            Clear();
            Hashtable hashtable = mis.def.bonus.GetHashtable();
            int num = 0;
            string str;
            for (IEnumerator enumerator = hashtable.Keys.GetEnumerator(); enumerator.MoveNext();)
            {
                object obj = enumerator.Current;
                if (!(obj is string))
                    obj = RuntimeServices.Coerce(obj, typeof (string));
                str = (string) obj;
                bonuses.Add(new BonusInfo(str, RuntimeServices.UnboxInt32(hashtable[str]), false));
                UnityRuntimeServices.Update(enumerator, str);
            }
            if (!ReferenceEquals(null, mis.def.bonus.mdItems))
            {
                for (int index = 0; index < mis.def.bonus.mdItems.Length; index++)
                    bonuses.Add(new BonusInfo(mis.def.bonus.mdItems[index].typeId, mis.def.bonus.mdItems[index].count, true));
            }
            misUIBonusesEx._setCells();
        }

        private void _setCells()
        {
            // Spacing is 210, and 105 is half of that, so the row is centred on startPos.x - 60.
            // With three rewards and startPos.x = 0, startX = -270 and the cells land at -270, -60
            // and 150. With no rewards the loop does not run.
            float startX = base.startPos.x - (bonuses.length - 1)*105 - 60;
            float offset = 210;
            for (int i = 0; i < bonuses.length; i++)
            {
                object bonus = bonuses[i];
                if (!(bonus is MisUI_Bonuses_Ex.BonusInfo))
                    bonus = RuntimeServices.Coerce(bonus, typeof (MisUI_Bonuses_Ex.BonusInfo));
                MisUI_Bonuses_Ex.BonusInfo info = (MisUI_Bonuses_Ex.BonusInfo) bonus;
                AddBonus(info.name, info.amount, i, info.isMdItem, startX + i * offset);
            }
        }

        /// <summary>
        /// A new overload, not an override of the base AddBonus: x comes from the caller, and index
        /// does not affect the position.
        /// </summary>
        public virtual void AddBonus(string name, int amount, int index, bool isMdItem, float x)
        {
            var obj = (GameObject) Resources.Load("bonusCell");
            var misUIBonusCell = (MisUI_BonusCell) Instantiate(obj).GetComponent(typeof (MisUI_BonusCell));
            misUIBonusCell.transform.parent = transform;
            misUIBonusCell.transform.localPosition = new Vector3(x, base.startPos.y, base.startPos.z);
            misUIBonusCell.Init(name, amount, isMdItem);
            cells.push(misUIBonusCell.gameObject);
        }

        public override void Clear()
        {
            // Counts by bonuses but reads cells, so both lists must still hold the previous Init's
            // entries; bonuses is cleared only after the loop.
            for (int i = bonuses.Count - 1; 0 <= i; i--)
            {
                object gameObject = cells[i];
                if (!(gameObject is GameObject))
                    gameObject = RuntimeServices.Coerce(gameObject, typeof (GameObject));
                var goCell = (GameObject) gameObject;
                DestroyObject(goCell);
            }
            cells.clear();
            bonuses.clear();
        }
    }
