using UnityEngine;

/// <summary>
/// An instance kept by the ST_ResourcePool of its resource path: active while handed out, inactive
/// while kept.
/// </summary>
public class ST_PooledResource : MonoBehaviour, ST_IPooledResource
{
	private string mResourcePath;

	public void Initialize(string iResourcePath)
	{
		mResourcePath = iResourcePath;
	}

	public void Pop()
	{
		gameObject.SetActive(true);
	}

	public void Push()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns this instance to its pool; false when it has none (not made by a pool, or the pool
	/// is gone), so the caller destroys it.
	/// </summary>
	public bool Release()
	{
		if (mResourcePath == null)
		{
			return false;
		}

		ST_ResourcePool aPool = ST_Singleton<ST_ResourcePoolManager>.GetInstance().GetPool(mResourcePath);
		if (aPool == null)
		{
			return false;
		}

		aPool.Release(this);
		return true;
	}
}
