/*
 * Every LateUpdate, in edit mode as well, forces Color onto the UIButton of this object and of its
 * descendants, walking down at most Hierarchy levels, where 0 means no limit.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Utitlities/Color Controller")]
[ExecuteInEditMode]
public class BRIMEVO_ColorController : MonoBehaviour
{
	public int Hierarchy;
	public Color Color = Color.white;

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

		UIButton button = iTransform.GetComponent<UIButton>();
		if (button != null)
		{
			button.SetColor(Color);
		}

		// Depth counts from 1 at the root: with Hierarchy 2 the root and its direct children are
		// colored, while Hierarchy 1 stops at the root.
		iHierarchy ++;
		if ((Hierarchy == 0) || (iHierarchy < Hierarchy))
		{
			foreach (Transform transform in iTransform)
			{
				UpdateChildren(transform, iHierarchy);
			}
		}
	}
}
