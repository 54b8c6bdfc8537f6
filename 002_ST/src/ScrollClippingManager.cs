/*
 * Keeps one lazily created map from each ScrollClipping to a slot number and turns slots into
 * layers. Slot n uses the layer named by LAYER_SUFFIX with n + 1, so slot 0 is Clip01 and slot 9
 * is Clip10. Add ignores a clip already present, and Remove frees its slot for the next Add, so
 * with slots 0 and 2 held the next clip gets slot 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollClippingManager
{
	private static ScrollClippingManager mInstance;
	
	private Dictionary<ScrollClipping, int> mClips;
	
	private string LAYER_SUFFIX = "Clip{0:00}";
	
	public static ScrollClippingManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new ScrollClippingManager();
			mInstance.mClips = new Dictionary<ScrollClipping, int>();
		}
		return mInstance;
	}
	
	public void Add(ScrollClipping iClip)
	{
		if (mInstance.mClips.ContainsKey(iClip))
		{
			return;
		}
		
		// The slot is the lowest one not held by a registered clip.
		int aSlot = 0;
		while (mInstance.mClips.ContainsValue(aSlot))
		{
			++aSlot;
		}
		mInstance.mClips.Add(iClip, aSlot);
	}
	
	public void Remove(ScrollClipping iClip)
	{
		if (mInstance.mClips.ContainsKey(iClip))
		{
			mInstance.mClips.Remove(iClip);
		}
	}
	
	public void SetLayerRecursive(ScrollClipping iClip, Transform iTarget)
	{
		if (!mInstance.mClips.ContainsKey(iClip))
		{
			return;
		}
		
		// Unity's NameToLayer returns -1 when no layer has that name, so the Clip layers must
		// exist in the project's layer settings.
		int aLayerNo = GetLayerNo(mClips[iClip]);
		
		iTarget.gameObject.layer = aLayerNo;
		Transform[] aTransforms = iTarget.GetComponentsInChildren<Transform>();
		
		for (int i = 0; i < aTransforms.Length; ++i)
		{
			aTransforms[i].gameObject.layer = aLayerNo;
		}
	}
	
	public int GetLayerNo(ScrollClipping iClip)
	{
		if (!mClips.ContainsKey(iClip))
		{
			return -1;
		}
		
		int iClipNo = mClips[iClip];
		return GetLayerNo(iClipNo);
	}

	public int GetLayerNo(int iClipNo)
	{
		return LayerMask.NameToLayer(GetLayerName(iClipNo));
	}
	
	public string GetLayerName(ScrollClipping iClip)
	{
		if (!mClips.ContainsKey(iClip))
		{
			return string.Empty;
		}
		
		int iClipNo = mClips[iClip];
		return GetLayerName(iClipNo);
	}
	
	public string GetLayerName(int iClipNo)
	{
		return string.Format(LAYER_SUFFIX, (iClipNo + 1));
	}
}
