/*
 * Contract for a mission list view: fill it, add, remove and mark entries.
 */
using UnityEngine;

public interface IMissionContainer
{
	void Init();
	void AddOne(Mission mis);
	void DeletateOne(Mission mis);
	void MarkFinish(Mission mis);
	void MarkIsNew(int cellIndex, bool isSelected);
}
