/*
 * Declares serializable enums for map layers, with UPPER at zero, and CONETAP_MODE.
 */
using UnityEngine;

using Boo.Lang;

[System.Serializable]
public enum MAP_LAYER
{
	UPPER = 0,
	MOVE_DECOR,
	INDICATOR,
	DECOR,
}

[System.Serializable]
public enum CONETAP_MODE
{
	CONETAP4,
	CENTER,
}
