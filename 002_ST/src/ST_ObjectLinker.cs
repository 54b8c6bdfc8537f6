using UnityEngine;

/// <summary>
/// Links a prefab into the object carrying it: Unity 4 prefabs cannot hold other prefabs, so the
/// part is created under this object at run time.
/// </summary>
public class ST_ObjectLinker : MonoBehaviour
{
	public Transform Resource;

	/// <summary>
	/// The instance keeps the prefab's name and local position, rotation and scale.
	/// </summary>
	public Transform Create()
	{
		Transform aInstance = ST.Unity.Instantiate(Resource, transform);
		aInstance.name = Resource.name;
		aInstance.localPosition = Resource.localPosition;
		aInstance.localRotation = Resource.localRotation;
		aInstance.localScale = Resource.localScale;
		return aInstance;
	}
}
