/*
 * Base component with empty virtual movement hooks for subclasses to override.
 */
using UnityEngine;

public class BaseInputUI : MonoBehaviour
{
	public virtual void MovedBy(float ty) {}
	public virtual void MoveBack() {}
}
