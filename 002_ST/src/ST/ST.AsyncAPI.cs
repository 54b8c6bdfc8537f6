/*
 * Base for one asynchronous request queued on an ST_APIManager. A caller resets it with
 * Initialize, and the manager binds it with Use, runs Run and releases it with Unuse. Run starts
 * the subclass's Process on the manager, then marks the request done and calls Finish and the
 * callback. The done, error and cancel flags stay set until the next Initialize, so a finished
 * request runs again only after being reinitialised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ST
{
	public abstract class AsyncAPI<T_MANAGER> : IAsyncAPI where T_MANAGER : ST_APIManager<T_MANAGER>
	{
		private string mName;
		private ST_APIManager<T_MANAGER> mManager;

		private Event<AsyncAPI<T_MANAGER>> mCallback;
		private bool mIsRunning;
		private bool mIsDone;
		private bool mIsError;
		private bool mIsCancel;

		public AsyncAPI(string iName)
		{
			mName = iName;
			mManager = null;

			mCallback = null;
			mIsRunning = false;
			mIsDone = false;
			mIsError = false;
			mIsCancel = false;
		}

		public bool Initialize(Event<AsyncAPI<T_MANAGER>> iCallback = null)
		{
			// A request still bound to a manager cannot be reset, which keeps the flags of a
			// queued or running request intact.
			if(IsUsing())
			{
				return false;
			}

			mCallback = iCallback;
			mIsRunning = false;
			mIsDone = false;
			mIsError = false;
			mIsCancel = false;

			return true;
		}

		public bool IsUsing()
		{
			return mManager != null;
		}

		public bool IsRunning()
		{
			return mIsRunning;
		}

		public bool IsDone()
		{
			return mIsDone;
		}

		public bool IsError()
		{
			return mIsError;
		}

		public bool IsCancel()
		{
			return mIsCancel;
		}

		/// <summary>
		/// Cancel only sets a flag. Run checks it before Process starts, so a Process already
		/// running stops only if it polls IsCancel.
		/// </summary>
		public void Cancel()
		{
			SetCancel(true);
		}

		public void Error()
		{
			SetError(true);
			Cancel();
		}

		/// <summary>
		/// Binding is exclusive, so one request cannot be held by two managers at once.
		/// </summary>
		public bool Use(ST_APIManager<T_MANAGER> iManager)
		{
			if(IsUsing())
			{
				return false;
			}

			mManager = iManager;

			return true;
		}

		public bool Unuse(ST_APIManager<T_MANAGER> iManager)
		{
			if(iManager != mManager)
			{
				return false;
			}

			mManager = null;

			return true;
		}

		public IEnumerator Run()
		{
			Log("Run() start.");
			// Any of these exits skips Process, Finish and the callback, so a cancelled or failed
			// request ends without notifying anyone.
			if(!IsUsing())
			{
				yield break;
			}

			if(IsRunning())
			{
				yield break;
			}

			if(IsDone())
			{
				yield break;
			}

			if(IsError())
			{
				yield break;
			}

			if(IsCancel())
			{
				yield break;
			}

			mIsRunning = true;

			Log("Process() start.");
			// Started on the manager because this class is not a MonoBehaviour and cannot start
			// coroutines itself.
			yield return mManager.StartCoroutine(Process());
			Log("Process() finish.");

			mIsRunning = false;
			mIsDone = true;

			Finish();
			Callback();

			Log("Run() finish.");
		}

		protected abstract IEnumerator Process();

		protected virtual void Finish()
		{
		}

		protected ST_APIManager<T_MANAGER> GetManager()
		{
			return mManager;
		}

		protected void SetError(bool iIs)
		{
			mIsError = iIs;
		}

		protected void SetCancel(bool iIs)
		{
			mIsCancel = iIs;
		}

		protected T_TYPE GetManager<T_TYPE>() where T_TYPE : ST_APIManager<T_MANAGER>
		{
			return mManager as T_TYPE;
		}

		protected void Callback()
		{
			if(mCallback != null)
			{
				mCallback(this);
			}
		}

		protected class CallbackConnector<T_API> where T_API : AsyncAPI<T_MANAGER>
		{
			private Event<T_API> mCallback;

			public CallbackConnector(Event<T_API> iCallback)
			{
				mCallback = iCallback;
			}

			public void Connect(AsyncAPI<T_MANAGER> iAPI)
			{
				mCallback(iAPI as T_API);
			}
		}

		/// <summary>
		/// Adapts a callback typed for a subclass to the base signature. The connector casts with
		/// as, so a mismatched API arrives as null. A null callback stays null, so Callback skips
		/// it.
		/// </summary>
		protected static Event<AsyncAPI<T_MANAGER>> Connect<T_API>(Event<T_API> iCallback) where T_API : AsyncAPI<T_MANAGER>
		{
			if(iCallback == null)
			{
				return null;
			}

			return new CallbackConnector<T_API>(iCallback).Connect;
		}

		protected void Log(string iFormat, params object[] iParameters)
		{
			Log(string.Format(iFormat, iParameters));
		}

		protected void Log(string iString)
		{
			Debug.LogDebug("[API:" + mName + "]" + iString);
		}

		protected void Warning(string iFormat, params object[] iParameters)
		{
			Warning(string.Format(iFormat, iParameters));
		}

		protected void Warning(string iString)
		{
			Debug.LogWarning("[API:" + mName + "]" + iString);
		}

		protected void Error(string iFormat, params object[] iParameters)
		{
			Error(string.Format(iFormat, iParameters));
		}

		protected void Error(string iString)
		{
			Debug.LogError("[API:" + mName + "]" + iString);
		}
	}
}
