/*
 * ButtonType gives each button its own bit, so combinations such as OK | CANCEL fit in one value.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public enum ButtonType
{
	OK = 0x01,
    COMPLETE = 0x02,
    UPDATE = 0x04,
    UPGRADE = 0x08,
    PRODUCE = 0x10,
    SELL = 0x20,
	ATTACK = 0x40,
	NO = 0x80,
	CANCEL = 0x100,
	BACK = 0x200,
    YES = 0x400,
	/// <summary>
	/// Combined members are unions of single bits, and the alias pairs have equal values, so YesNo
	/// == YESNO.
	/// </summary>
	YesNo = YES | NO, YESNO = YesNo, OKCANCEL = OK | CANCEL, OK_CANCEL = OKCANCEL, OKNO = OK | NO,
}
