/*
 * Keeps a stack of idle instances of one Resources prefab that carries ST_PooledResource.
 * Initialize fixes the path, Get pops or instantiates a copy and reparents it, and Release pushes
 * it back under the pool's own transform. Awake must run first because it creates the stack.
 */
using System.Collections.Generic;
using UnityEngine;
using ST;

public class ST_ResourcePool : MonoBehaviour
{
	private Transform mTransform;
	private string mResourcePath;
	private Stack<ST_PooledResource> mResources;

	public void Initialize(string iResourcePath)
	{
		// The path can be set only once. Later calls are ignored until Terminate clears it.
		if (mResourcePath != null)
			return;
		
		mResourcePath = iResourcePath;
	}

	public void Reserve(int iCount)
	{
		ST_PooledResource tResource = GetResource();

		// Counts only idle instances. With 3 idle and iCount 5, it creates two more; instances
		// that are handed out are not counted.
		while (mResources.Count < iCount)
		{
			ST_PooledResource i = Unity.Instantiate(tResource, mTransform);
			i.Initialize(mResourcePath);

			Release(i);
		}

		tResource = null;
	}

	public void Clear()
	{
		foreach (ST_PooledResource tItem in mResources)
		{
			Object.Destroy(tItem.gameObject);
		}

		mResources.Clear();
	}

	public void Terminate()
	{
		Clear();

		mResourcePath = null;
	}

	public T_COMPONENT Get<T_COMPONENT>(Transform iParent = null) where T_COMPONENT : Component
	{
		return Get(iParent).GetComponent<T_COMPONENT>();
	}

	public ST_PooledResource Get(Transform iParent = null)
	{
		// Get calls Pop on the instance and Release calls Push, so the instance's own handling
		// runs on every hand-out and return.
		ST_PooledResource tResource = mResources.Count > 0 ? mResources.Pop() : null;

		if (tResource == null)
		{
			tResource = CreateInstance();
		}

		tResource.transform.parent = iParent;
		tResource.Pop();

		return tResource;
	}

	public void Release<T_COMPONENT>(T_COMPONENT iInstance) where T_COMPONENT : Component
	{
		Release(iInstance.GetComponent<ST_PooledResource>());
	}

	public void Release(ST_PooledResource iInstance)
	{
		iInstance.Push();
		iInstance.transform.parent = mTransform;

		mResources.Push(iInstance);
	}

	private ST_PooledResource CreateInstance()
	{
		ST_PooledResource tResource = GetResource();
		ST_PooledResource rResource = Unity.Instantiate(tResource, mTransform);
		tResource = null;

		rResource.Initialize(mResourcePath);

		return rResource;
	}

	private ST_PooledResource GetResource()
	{
		return UnityEngine.Resources.Load(mResourcePath, typeof(ST_PooledResource)) as ST_PooledResource;
	}

	private void Awake()
	{
		mTransform = transform;

		mResourcePath = null;
		mResources = new Stack<ST_PooledResource>();
	}
}
