/*
 * Singleton that owns one ST_ResourcePool per resource path and lets pools be listed under group
 * names. Registering a path again returns the existing pool, and a pool joins a given group only
 * once. On destroy, the groups are emptied and every pool is terminated, which destroys its idle
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;
using ST;

public class ST_ResourcePoolManager : ST_Singleton<ST_ResourcePoolManager>
{
	private Transform mTransform;
	private Dictionary<string, ST_ResourcePool> mPools;
	private Dictionary<string, List<ST_ResourcePool>> mGroups;

	public ST_ResourcePool RegisterResource(string iGroupName, string iPath)
	{
		ST_ResourcePool tResource = RegisterResource(iPath);
		List<ST_ResourcePool> tGroup = GetGroup(iGroupName);

		if (tGroup == null)
		{
			tGroup = new List<ST_ResourcePool>();
			mGroups.Add(iGroupName, tGroup);
		}

		if (!tGroup.Contains(tResource))
			tGroup.Add(tResource);

		return tResource;
	}

	public ST_ResourcePool RegisterResource(string iPath)
	{
		ST_ResourcePool tResource = GetPool(iPath);

		if (tResource == null)
		{
			// A pool is created only on the first registration of a path. The dictionary key is
			// the raw path string, so differently spelled paths get separate pools.
			tResource = Unity.CreateComponent<ST_ResourcePool>("Pool", mTransform);
			tResource.Initialize(iPath);

			mPools.Add(iPath, tResource);
		}

		return tResource;
	}

	public List<ST_ResourcePool> GetGroup(string iGroupName)
	{
		return mGroups.ContainsKey(iGroupName) ? mGroups[iGroupName] : null;
	}

	public ST_ResourcePool GetPool(string iPath)
	{
		return mPools.ContainsKey(iPath) ? mPools[iPath] : null;
	}

	public T_COMPONENT GetObject<T_COMPONENT>(string iPath, Transform iParent = null) where T_COMPONENT : Component
	{
		ST_ResourcePool tResource = GetPool(iPath);

		return tResource != null ? tResource.Get<T_COMPONENT>(iParent) : null;
	}

	protected override void Initialize()
	{
		mTransform = transform;
		mPools = new Dictionary<string, ST_ResourcePool>();
		mGroups = new Dictionary<string, List<ST_ResourcePool>>();
	}

	private void OnDestroy()
	{
		foreach (List<ST_ResourcePool> iItem in mGroups.Values)
			iItem.Clear();

		mGroups.Clear();
		mGroups = null;

		foreach (ST_ResourcePool iItem in mPools.Values)
			iItem.Terminate(); ;

		mPools.Clear();
		mPools = null;
	}
}
