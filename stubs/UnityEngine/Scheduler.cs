// Stands in for the engine's own coroutine and Invoke scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Resumes each coroutine when its last yield is met: null or any other value, WaitForSeconds
	/// (scaled time) and an object that is done (WWW, AsyncOperation) after Update of a later
	/// frame; a Coroutine as soon as that one ends.
	/// </summary>
	internal static class Scheduler
	{
		private static readonly List<Coroutine> sRunning = new List<Coroutine>();

		internal static void Start(Coroutine iCoroutine)
		{
			sRunning.Add(iCoroutine);
			Step(iCoroutine);
		}

		internal static IEnumerator Invoke(MonoBehaviour iOwner, string iMethodName, float iTime)
		{
			yield return new WaitForSeconds(iTime);
			object aResult;
			if (!Messages.Call(iOwner, iMethodName, null, false, out aResult))
			{
				Debug.LogError("Invoke: " + iOwner.GetType().Name + " has no method " + iMethodName + ".");
			}
		}

		internal static void Stop(MonoBehaviour iOwner, string iMethodName)
		{
			foreach (Coroutine aCoroutine in sRunning.ToArray())
			{
				if ((object) aCoroutine.Owner == iOwner && !aCoroutine.IsInvoke && aCoroutine.MethodName == iMethodName)
				{
					End(aCoroutine);
				}
			}
		}

		internal static void StopAll(MonoBehaviour iOwner, bool iIsIncludeInvokes)
		{
			foreach (Coroutine aCoroutine in sRunning.ToArray())
			{
				if ((object) aCoroutine.Owner == iOwner && (iIsIncludeInvokes || !aCoroutine.IsInvoke))
				{
					End(aCoroutine);
				}
			}
		}

		internal static void RunUpdate()
		{
			foreach (Coroutine aCoroutine in sRunning.ToArray())
			{
				if (IsDue(aCoroutine))
				{
					Step(aCoroutine);
				}
			}
		}

		internal static void Reset()
		{
			sRunning.Clear();
		}

		private static bool IsDue(Coroutine iCoroutine)
		{
			object aWait = iCoroutine.Wait;
			if (iCoroutine.IsDone || iCoroutine.YieldFrame >= Time.frameCount)
			{
				return false;
			}
			if (aWait is Coroutine)
			{
				return ((Coroutine) aWait).IsDone;
			}
			if (aWait is WaitForSeconds)
			{
				return Time.time >= iCoroutine.ResumeTime;
			}
			if (aWait is IWaitUntilDone)
			{
				return ((IWaitUntilDone) aWait).isDone;
			}
			return true;
		}

		private static void Step(Coroutine iCoroutine)
		{
			if (iCoroutine.IsDone)
			{
				return;
			}
			bool aIsMoved = false;
			try
			{
				aIsMoved = iCoroutine.Routine.MoveNext();
			}
			catch (Exception aException)
			{
				Debug.LogException(aException);
			}
			if (iCoroutine.IsDone)
			{
				return;
			}
			if (!aIsMoved)
			{
				Finish(iCoroutine);
				return;
			}
			object aWait = iCoroutine.Routine.Current;
			iCoroutine.Wait = aWait;
			iCoroutine.YieldFrame = Time.frameCount;
			if (aWait is WaitForSeconds)
			{
				iCoroutine.ResumeTime = Time.time + ((WaitForSeconds) aWait).Seconds;
			}
		}

		//! @brief Ends the coroutine, and resumes at once those that wait for it.
		private static void Finish(Coroutine iCoroutine)
		{
			End(iCoroutine);
			foreach (Coroutine aWaiting in sRunning.ToArray())
			{
				if (aWaiting.Wait == iCoroutine)
				{
					Step(aWaiting);
				}
			}
		}

		private static void End(Coroutine iCoroutine)
		{
			iCoroutine.IsDone = true;
			sRunning.Remove(iCoroutine);
		}
	}
}
