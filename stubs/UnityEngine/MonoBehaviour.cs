// Stands in for Unity's engine type UnityEngine.MonoBehaviour: the base of scripts.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// The engine calls the script's messages by name (Awake, OnEnable, Start, FixedUpdate,
	/// Update, LateUpdate, OnGUI, OnDisable, OnDestroy, ...) and runs its coroutines and invokes.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		private bool mIsAwake;
		private bool mIsStarted;
		private bool mIsOnEnabled;

		//========================================================================
		//	Coroutines.
		//========================================================================
		/// <summary>
		/// Runs the routine at once up to its first yield. It stops when the object turns inactive
		/// or the script is destroyed.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator iRoutine)
		{
			return StartCoroutine(iRoutine, null);
		}

		public Coroutine StartCoroutine(string iMethodName)
		{
			object aRoutine = null;
			if (!Messages.Call(this, iMethodName, null, false, out aRoutine) || !(aRoutine is IEnumerator))
			{
				Debug.LogError("StartCoroutine: " + GetType().Name + " has no coroutine method " + iMethodName + ".");
				return null;
			}
			return StartCoroutine((IEnumerator) aRoutine, iMethodName);
		}

		//! @brief Stops the coroutines of this script started by that method name.
		public void StopCoroutine(string iMethodName)
		{
			Scheduler.Stop(this, iMethodName);
		}

		//! @brief Calls the method of that name after the given (scaled) seconds.
		public void Invoke(string iMethodName, float iTime)
		{
			Scheduler.Start(new Coroutine(this, Scheduler.Invoke(this, iMethodName, iTime), null, true));
		}

		//========================================================================
		//	Internal.
		//========================================================================
		//! @brief Awake, enabled and active: the frame loop sends it its messages.
		internal bool IsRunning { get { return mIsOnEnabled && !IsDestroyed; } }
		internal bool IsStarted { get { return mIsStarted; } }

		//! @brief Sends Start once, before the first update; a Start that is a coroutine runs as one.
		internal void RunStart()
		{
			if (!mIsStarted && IsRunning)
			{
				mIsStarted = true;
				object aResult;
				if (Messages.Call(this, "Start", null, false, out aResult) && aResult is IEnumerator)
				{
					StartCoroutine((IEnumerator) aResult);
				}
			}
		}

		internal override void Activate()
		{
			if (!mIsAwake)
			{
				mIsAwake = true;
				Messages.Call(this, "Awake");
			}
			if (!IsDestroyed && gameObject.activeInHierarchy)
			{
				Enable();
			}
		}

		internal override void Deactivate()
		{
			Disable();
			Scheduler.StopAll(this, false);
		}

		internal override void OnEnabledChanged()
		{
			if (mIsAwake && !IsDestroyed && gameObject.activeInHierarchy)
			{
				if (enabled)
				{
					Enable();
				}
				else
				{
					Disable();
				}
			}
		}

		internal override void OnDestroying()
		{
			Disable();
			if (mIsAwake)
			{
				Messages.Call(this, "OnDestroy");
			}
			Scheduler.StopAll(this, true);
		}

		private Coroutine StartCoroutine(IEnumerator iRoutine, string iMethodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("StartCoroutine: " + name + " is inactive, so no coroutine starts on it.");
				return null;
			}
			Coroutine aCoroutine = new Coroutine(this, iRoutine, iMethodName, false);
			Scheduler.Start(aCoroutine);
			return aCoroutine;
		}

		private void Enable()
		{
			if (enabled && !mIsOnEnabled)
			{
				mIsOnEnabled = true;
				Messages.Call(this, "OnEnable");
			}
		}

		private void Disable()
		{
			if (mIsOnEnabled)
			{
				mIsOnEnabled = false;
				Messages.Call(this, "OnDisable");
			}
		}
	}
}
