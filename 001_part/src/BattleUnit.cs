/*
 * Declares three serializable enums that select a body-flash mode, a mouse button phase and a
 * scroll state.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public enum BODYFLASH_MODE
{
	ALL,
	WAVE,
	FANTACY,
}


[System.Serializable]
public enum MouseButtonState
{
	Nothing,
	ClickUp,
	ClickDown,
	Dragging,
	DragStop
}

[System.Serializable]
public enum ScrollState
{
	Nothing,
	Floating,
	Dragging,
	Selecting,
	Diverting,
	MoveOutUnit,
    MoveOut,
}
