using UnityEngine;

/// <summary>
/// A rectangle of Size in UI units, centred on this object.
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Utitlities/Area")]
public class BRIMEVO_Area : MonoBehaviour
{
	public Vector2 Size;

	/// <summary>
	/// iScreenPosition is in screen pixels, as touches are; it is converted to UI units, as this
	/// object's position is.
	/// </summary>
	public bool IsArea(Vector2 iScreenPosition)
	{
		Vector2 aPosition = ST_Singleton<ST_UIManager>.GetInstance().ConvertPositionByAspect(iScreenPosition);
		Vector3 aCenter = transform.position;
		return (Mathf.Abs(aPosition.x - aCenter.x) <= Size.x * 0.5f) && (Mathf.Abs(aPosition.y - aCenter.y) <= Size.y * 0.5f);
	}

	/// <summary>
	/// The same as IsArea: iScreenPosition is in screen pixels.
	/// </summary>
	public bool IsScreenArea(Vector2 iScreenPosition)
	{
		return IsArea(iScreenPosition);
	}
}
