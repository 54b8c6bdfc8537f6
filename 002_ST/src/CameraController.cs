/*
 * A singleton camera rig that reparents MainCamera under itself and moves its own transform. The
 * setters record a start value, a target and a duration; LateUpdate then interpolates field of
 * view, near plane and far plane linearly. Bind parents a helper transform to a target, and the
 * rig copies that helper's world pose each frame. Quakes stack as a summed local offset on
 * MainCamera. An optional area clamp runs last, on x and z only. Initialize must run before Quake,
 * because mQuakes is created only there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CameraController : ST_Singleton<CameraController>
{
	public Transform MainCamera = null;
	private Transform mTransform = null;
	/// <summary>
	/// Each tween uses the same four fields: Previous is the start, the unprefixed field is the
	/// target, Seconds is the duration and ElapsedSeconds is progress. Seconds of 0 means no tween
	/// is running.
	/// </summary>
	private float mDefaultFOV = 0;
	private float mPreviousFOV = 0;
	private float mFOV = 0;
	private float mFOVSeconds = 0;
	private float mFOVElapsedSeconds = 0;
	private float mDefaultNear = 0;
	private float mPreviousNear = 0;
	private float mNear = 0;
	private float mNearSeconds = 0;
	private float mNearElapsedSeconds = 0;
	private float mDefaultFar = 0;
	private float mPreviousFar = 0;
	private float mFar = 0;
	private float mFarSeconds = 0;
	private float mFarElapsedSeconds = 0;
	/// <summary>
	/// Helper transform parented to the bind target; while it exists, LateUpdate copies its world
	/// position and rotation onto the rig.
	/// </summary>
	private Transform mBinder = null;
	private Vector3 mBindPreviousPosition = Vector3.zero;
	private Quaternion mBindPreviousRotation;
	private Vector3 mBindPosition = Vector3.zero;
	private Quaternion mBindRotation;
	private float mBindSeconds = 0;
	private float mBindElapsedSeconds = 0;
	private Vector3 mQuakeOffset = Vector3.zero;
	private QuakeList mQuakes;
	private BoxCollider mArea = null;
	private Vector3 mAreaMin = Vector3.zero;
	private Vector3 mAreaMax = Vector3.zero;

	/// <summary>
	/// The tweens and Initialize all reach the Camera through this, so MainCamera must be assigned.
	/// </summary>
	public Camera GetCamera()
	{
		return MainCamera.camera;
	}

	public void SetFOVDefault()
	{
		SetFOVDefault(0);
	}

	public void SetFOVDefault(float iSeconds)
	{
		SetFOV(mDefaultFOV, iSeconds);
	}

	public void SetFOV(float iFOV)
	{
		SetFOV(iFOV, 0);
	}

	public void SetFOV(float iFOV, float iSeconds)
	{
		Camera aCamera = GetCamera();
		// The start value is read from the camera itself, so a call made mid-tween continues from
		// the value already reached rather than jumping.
		mPreviousFOV = aCamera.fieldOfView;
		mFOV = iFOV;
		// Zero seconds becomes a tiny positive duration, so the tween still starts; the next
		// LateUpdate passes it and snaps straight to the target.
		mFOVSeconds = Mathf.Max(iSeconds, 0.0001f);
		mFOVElapsedSeconds = 0;
	}

	public void SetNearDefault()
	{
		SetNearDefault(0);
	}

	public void SetNearDefault(float iSeconds)
	{
		SetNear(mDefaultNear, iSeconds);
	}

	public void SetNear(float iNear)
	{
		SetNear(iNear, 0);
	}

	public void SetNear(float iNear, float iSeconds)
	{
		Camera aCamera = GetCamera();
		mPreviousNear = aCamera.nearClipPlane;
		mNear = iNear;
		mNearSeconds = Mathf.Max(iSeconds, 0.0001f);
		mNearElapsedSeconds = 0;
	}

	public void SetFarDefault()
	{
		SetFarDefault(0);
	}

	public void SetFarDefault(float iSeconds)
	{
		SetFar(mDefaultFar, iSeconds);
	}

	public void SetFar(float iFar)
	{
		SetFar(iFar, 0);
	}

	public void SetFar(float iFar, float iSeconds)
	{
		Camera aCamera = GetCamera();
		mPreviousFar = aCamera.farClipPlane;
		mFar = iFar;
		mFarSeconds = Mathf.Max(iSeconds, 0.0001f);
		mFarElapsedSeconds = 0;
	}

	public void Bind(Transform iTransform, Vector3 iPosition, Quaternion iRotation)
	{
		Bind(iTransform, iPosition, iRotation, 0);
	}

	public void Bind(Transform iTransform, Vector3 iPosition, Quaternion iRotation, float iSeconds)
	{
		if (mBinder == null)
		{
			// Created once and reused across Binds; Unbind destroys it, so the next Bind builds a
			// new one.
			mBinder = new GameObject().transform;
			mBinder.name = "CameraBinder";
		}
		mBinder.parent = iTransform;
		mBinder.localScale = Vector3.one;
		// Assigning parent keeps the world pose, so this captured local pose is where the helper
		// already sits relative to the new target, and the tween starts from there.
		mBindPreviousPosition = mBinder.localPosition;
		mBindPreviousRotation = mBinder.localRotation;
		mBindPosition = iPosition;
		mBindRotation = iRotation;
		mBindSeconds = Mathf.Max(iSeconds, 0.0001f);
		mBindElapsedSeconds = 0;
	}

	public void Unbind()
	{
		if (mBinder != null)
		{
			// After this the rig keeps its last pose, because LateUpdate only follows while
			// mBinder is set.
			Destroy(mBinder.gameObject);
			mBinder = null;
		}
	}

	public void Quake(QuakeType iType, float iForce, float iSeconds)
	{
		// The same force is used on x and y; z stays 0.
		Quake(iType, iForce, iForce, iSeconds);
	}

	public void Quake(QuakeType iType, float iX, float iY, float iSeconds)
	{
		Quake(iType, new Vector3(iX, iY), iSeconds);
	}

	public void Quake(QuakeType iType, Vector2 iAmplitude, float iSeconds)
	{
		// Casting a Vector2 to Vector3 leaves z at 0.
		Quake(iType, (Vector3)iAmplitude, iSeconds);
	}

	public void Quake(QuakeType iType, Vector3 iAmplitude, float iSeconds)
	{
		// Calls stack: each one adds an independent entry, and LateUpdate sums all their offsets.
		mQuakes.Add(new QuakeParameter(iType, iAmplitude, iSeconds));
	}

	public void SetArea(BoxCollider iArea)
	{
		mArea = iArea;
		if (mArea == null)
		{
			return;
		}
		
		// Bounds are the collider transform's position plus or minus half of size; position
		// (10,0,0) with size (4,2,6) gives x in 8..12 and z in -3..3.
		Vector3 aPosition = mArea.transform.position;
		Vector3 aHalfSize = mArea.size * 0.5f;
		mAreaMin = aPosition - aHalfSize;
		mAreaMax = aPosition + aHalfSize;
	}

	protected override void Initialize()
	{
		mTransform = transform;
		mDefaultFOV = 0;
		mPreviousFOV = 0;
		mFOV = 0;
		mFOVSeconds = 0;
		mFOVElapsedSeconds = 0;
		mDefaultNear = 0;
		mPreviousNear = 0;
		mNear = 0;
		mNearSeconds = 0;
		mNearElapsedSeconds = 0;
		mDefaultFar = 0;
		mPreviousFar = 0;
		mFar = 0;
		mFarSeconds = 0;
		mFarElapsedSeconds = 0;
		mBinder = null;
		mBindPreviousPosition = Vector3.zero;
		mBindPreviousRotation = Quaternion.identity;
		mBindPosition = Vector3.zero;
		mBindRotation = Quaternion.identity;
		mBindSeconds = 0;
		mBindElapsedSeconds = 0;
		mQuakeOffset = Vector3.zero;
		mQuakes = new QuakeList();
		mArea = null;
		mAreaMin = Vector3.zero;
		mAreaMax = Vector3.zero;
		
		// The camera sits at the rig's origin with no local rotation, so the rig's pose is the
		// camera's pose apart from any quake offset.
		MainCamera.parent = mTransform;
		MainCamera.localPosition = Vector3.zero;
		MainCamera.localRotation = Quaternion.identity;
		MainCamera.localScale = Vector3.one;
		Camera aCamera = GetCamera();
		// These are the camera's values as set in the scene; the Default setters tween back to
		// them.
		mDefaultFOV = aCamera.fieldOfView;
		mDefaultNear = aCamera.nearClipPlane;
		mDefaultFar = aCamera.farClipPlane;
	}

	private void LateUpdate()
	{
		if (mFOVSeconds > 0)
		{
			Camera aCamera = GetCamera();
			mFOVElapsedSeconds += Time.deltaTime;
			if (mFOVElapsedSeconds >= mFOVSeconds)
			{
				aCamera.fieldOfView = mFOV;
				mFOVSeconds = 0.0f;
				mFOVElapsedSeconds = 0;
			}
			else
			{
				// Linear blend; going from 60 to 40 over 0.5 s, at 0.25 s the rate is 0.5, giving
				// 60 + (40 - 60) * 0.5 = 50.
				float aRate = mFOVElapsedSeconds / mFOVSeconds;
				aCamera.fieldOfView = mPreviousFOV + (mFOV - mPreviousFOV) * aRate;
			}
		}
		if (mNearSeconds > 0)
		{
			Camera aCamera = GetCamera();
			mNearElapsedSeconds += Time.deltaTime;
			if (mNearElapsedSeconds >= mNearSeconds)
			{
				aCamera.nearClipPlane = mNear;
				mNearSeconds = 0;
				mNearElapsedSeconds = 0;
			}
			else
			{
				float aRate = mNearElapsedSeconds / mNearSeconds;
				aCamera.nearClipPlane = mPreviousNear + (mNear - mPreviousNear) * aRate;
			}
		}
		if (mFarSeconds > 0)
		{
			Camera aCamera = GetCamera();
			mFarElapsedSeconds += Time.deltaTime;
			if (mFarElapsedSeconds >= mFarSeconds)
			{
				aCamera.farClipPlane = mFar;
				mFarSeconds = 0;
				mFarElapsedSeconds = 0;
			}
			else
			{
				float aRate = mFarElapsedSeconds / mFarSeconds;
				aCamera.farClipPlane = mPreviousFar + (mFar - mPreviousFar) * aRate;
			}
		}
		if (mBinder != null)
		{
			if (mBindSeconds > 0)
			{
				mBindElapsedSeconds += Time.deltaTime;
				if (mBindElapsedSeconds >= mBindSeconds)
				{
					mBinder.localPosition = mBindPosition;
					mBinder.localRotation = mBindRotation;
					mBindSeconds = 0;
					mBindElapsedSeconds = 0;
				}
				else
				{
					float aRate = mBindElapsedSeconds / mBindSeconds;
					mBinder.localPosition = Vector3.Lerp(mBindPreviousPosition, mBindPosition, aRate);
					// The rotation uses the same rate as the position, so both reach the target
					// together.
					mBinder.localRotation = Quaternion.Lerp(mBindPreviousRotation, mBindRotation, aRate);
				}
			}
			// This runs every frame while bound, including after the tween ends, so the rig keeps
			// tracking a moving target.
			mTransform.position = mBinder.position;
			mTransform.rotation = mBinder.rotation;
		}
		// The offset is rebuilt each frame from all active quakes.
		mQuakeOffset = Vector3.zero;
		foreach (QuakeParameter aQuake in mQuakes)
		{
			aQuake.Update();
			mQuakeOffset += aQuake.GetOffset();
		}
		// A quake is dropped in the same frame its remaining time reaches zero; that frame's
		// offset was scaled before the decrement.
		mQuakes.RemoveAll(IsFinishQuake);

		if (MainCamera != null)
		{
			if (mQuakeOffset != Vector3.zero)
			{
				MainCamera.localPosition = mQuakeOffset;
			}
			// Local rotation is forced to identity every frame, so quakes move the camera without
			// turning it.
			MainCamera.localRotation = Quaternion.identity;
		}
		// The clamp runs after binding, so on x and z it overrides a bound position; y is never
		// clamped.
		if (mArea != null)
		{
			Vector3 aPosition = mTransform.position;
			aPosition.x = Mathf.Clamp(aPosition.x, mAreaMin.x, mAreaMax.x);
			aPosition.z = Mathf.Clamp(aPosition.z, mAreaMin.z, mAreaMax.z);
			mTransform.position = aPosition;
		}
	}

	/// <summary>
	/// Passed as a predicate to RemoveAll.
	/// </summary>
	private static bool IsFinishQuake(QuakeParameter iQuake)
	{
		return iQuake.IsFinish();
	}

	/// <summary>
	/// One shake entry whose offset fades linearly from full amplitude to zero over mSeconds. It is
	/// timed with DateTime.Now, wall-clock time, so Time.timeScale does not change its length.
	/// </summary>
	[Serializable]
	private class QuakeParameter
	{
		private QuakeType mType = QuakeType.RANDOM;
		private Vector3 mOffset = Vector3.zero;
		private Vector3 mAmplitude = Vector3.zero;
		private Vector3 mSineAngle = Vector3.zero;
		private float mSeconds = 0;
		private float mRemainingSeconds = 0;
		private bool mIsFirst = false;
		private DateTime mUpdateTime;

		public QuakeParameter(QuakeType iType, Vector3 iAmplitude, float iSeconds)
		{
			mType = iType;
			mOffset = Vector3.zero;
			mAmplitude = iAmplitude;
			mSineAngle = Vector3.zero;
			mSeconds = iSeconds;
			mRemainingSeconds = mSeconds;
			mIsFirst = true;
		}

		public bool IsFinish()
		{
			return (mRemainingSeconds == 0.0f);
		}

		public Vector3 GetOffset()
		{
			return mOffset;
		}

		public void Update()
		{
			DateTime aNow = DateTime.Now;
			// The first update counts as zero elapsed time, because mUpdateTime has not been set
			// yet.
			float aDeltaTime = (mIsFirst) ? 0.0f : (float)(aNow - mUpdateTime).TotalSeconds;
			switch (mType)
			{
			case QuakeType.RANDOM:
				mOffset.x = UnityEngine.Random.Range(-mAmplitude.x, mAmplitude.x);
				mOffset.y = UnityEngine.Random.Range(-mAmplitude.y, mAmplitude.y);
				mOffset.z = UnityEngine.Random.Range(-mAmplitude.z, mAmplitude.z);
				break;
				
			case QuakeType.SINE:
				// Each axis phase advances by a random 0.2π to 0.6π per update, so the wobble
				// speed follows the frame rate rather than time.
				mSineAngle.x += UnityEngine.Random.Range(Mathf.PI * 0.2f, Mathf.PI * 0.6f);
				mSineAngle.y += UnityEngine.Random.Range(Mathf.PI * 0.2f, Mathf.PI * 0.6f);
				mSineAngle.z += UnityEngine.Random.Range(Mathf.PI * 0.2f, Mathf.PI * 0.6f);
				mOffset.x = mAmplitude.x * Mathf.Sin(mSineAngle.x);
				mOffset.y = mAmplitude.y * Mathf.Sin(mSineAngle.y);
				mOffset.z = mAmplitude.z * Mathf.Sin(mSineAngle.z);
				break;
			}
			// Decay is applied before time is subtracted; for a 2 s quake with 0.5 s left, the
			// offset is scaled by 0.25.
			mOffset *= mRemainingSeconds / mSeconds;
			// Clamping at zero lets IsFinish's exact equality test succeed.
			mRemainingSeconds = Mathf.Max(mRemainingSeconds - aDeltaTime, 0);
			mUpdateTime = aNow;
			mIsFirst = false;
		}
	}

	[Serializable]
	private class QuakeList : List<QuakeParameter>
	{
		public QuakeList()
		{
		}
	}
}
