/*
 * Declares serializable enums for float direction, whether floating steps by cell or by page, and
 * increase order.
 */
using UnityEngine;
using System;

[System.Serializable]
public enum FloatDirection
{
	LeftRight,
	UpDown
}

[System.Serializable]
public enum FloatType
{
	ByCell,
	ByPage
}

[System.Serializable]
public enum IncreaseOrder
{
	TopToBottom,
	BottomToTop,
	LeftToRight,
	RightToLeft
}
