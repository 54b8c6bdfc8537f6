/*
 * Each LateUpdate walks the transform tree from this object down and copies Scale into every
 * ButtonSizeUpdate it finds, this object's own included.
 */
using UnityEngine;

public class ButtonSizeController : MonoBehaviour
{
	public int Hierarchy = 0;
	public Vector2 Scale;
	
	private void LateUpdate()
	{
		UpdateChildren(transform, 0);
	}
	
	private void UpdateChildren(Transform iTransform, int iHierarchy)
	{
		if (iTransform == null)
		{
			return;
		}
		
		ButtonSizeUpdate aButton = iTransform.GetComponent<ButtonSizeUpdate>();
		if (aButton != null)
		{
			aButton.Scale = Scale;
		}
		
		++iHierarchy;
		// Hierarchy 0 means no depth limit; 1 visits only this object (iHierarchy becomes 1, and 1
		// < 1 fails); 2 adds the direct children.
		if (Hierarchy == 0 || iHierarchy < Hierarchy)
		{
			foreach (Transform aChild in iTransform)
			{
				UpdateChildren(aChild, iHierarchy);
			}
		}
	}
}
