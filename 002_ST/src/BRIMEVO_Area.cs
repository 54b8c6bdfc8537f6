using UnityEngine;

/// <summary>
/// A rectangle of Size in UI units, centred on this object.
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Utitlities/Area")]
public class BRIMEVO_Area : MonoBehaviour
{
	public Vector2 Size;

	/// <summary>
	/// iPosition is in UI units, as this object's position is.
	/// </summary>
	public bool IsArea(Vector2 iPosition)
	{
		Vector3 aCenter = transform.position;
		return (Mathf.Abs(iPosition.x - aCenter.x) <= Size.x * 0.5f) && (Mathf.Abs(iPosition.y - aCenter.y) <= Size.y * 0.5f);
	}

	/// <summary>
	/// iScreenPosition is in screen pixels, as touches are.
	/// </summary>
	public bool IsScreenArea(Vector2 iScreenPosition)
	{
		return IsArea(ST_Singleton<ST_UIManager>.GetInstance().ConvertPositionByAspect(iScreenPosition));
	}
}
