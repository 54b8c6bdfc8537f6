/*
 * Bridges Unity to the Android activity through JNI and runs full-screen ads. Initialize starts
 * Unity Ads, finds the activity class, takes a global reference to its static sInstance and caches
 * method IDs; the public wrappers call those methods on that reference and rely on handles that
 * stay zero if the class lookup fails. ShowFullScreenAds raises a flag that the Unity Ads result
 * or OnFinishFullScreenAds lowers, notifying Game on each change. MakeParams builds jvalue arrays,
 * and the tracking wrappers release the Java strings it creates.
 */
using UnityEngine;
using System;

using Advertisements = UnityEngine.Advertisements;

/** Android のネイティブを管理するクラス. */
public class Native : ST_Singleton<Native>
{
	/** Java 側のクラス名. */
	const string ACTIVITY_CLASS_NAME = "MainActivity";

	/// <summary>
	/// Set true only at the end of a successful Initialize, and back to false by OnDestroyActivity.
	/// </summary>
	bool mIsInitialize;
	bool mIsFullScreenAds;
	bool mIsUnityAds;
	Advertisements::ShowOptions mUnityAdsOptions;
	/// <summary>
	/// A JNI global reference, so the activity handle stays valid across calls, unlike the local
	/// reference GetStaticObjectField returns.
	/// </summary>
	IntPtr mReference_Activity;
	IntPtr mFunction_OpenReview;
	IntPtr mFunction_InitializeBanner;
	IntPtr mFunction_TerminateBanner;
	IntPtr mFunction_ShowFullScreenAds;
	IntPtr mFunction_ScreenTracking;
	IntPtr mFunction_EventTracking_CA;
	IntPtr mFunction_EventTracking_CAL;
	IntPtr mFunction_EventTracking_CALV;
	
	public bool IsInitialize()
	{
		return mIsInitialize;
	}
	
	public bool IsFullScreenAds()
	{
		return mIsFullScreenAds;
	}
	
	public void OpenReview()
	{
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_OpenReview, NO_PARAMS);
	}
	
	public void InitializeBanner()
	{
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_InitializeBanner, NO_PARAMS);
	}
	
	public void TerminateBanner()
	{
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_TerminateBanner, NO_PARAMS);
	}
	
	public void ShowFullScreenAds()
	{
		mIsFullScreenAds = true;
		ST_Singleton<Game>.GetInstance().UpdateAds();
		
		// Random.Range with int bounds excludes the upper bound and yields 0 or 1, so when Unity
		// Ads is ready it is chosen half the time; otherwise the Java full-screen ad is used.
		mIsUnityAds = Advertisements::Advertisement.isReady() && (UnityEngine.Random.Range(0, 2) == 0);
		if (mIsUnityAds)
		{
			Advertisements::Advertisement.Show(null, mUnityAdsOptions);
		}
		else
		{
			AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_ShowFullScreenAds, NO_PARAMS);
		}
	}

	public void ScreenTracking(string iScreenName)
	{
		jvalue[] aParams = MakeParams(iScreenName);
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_ScreenTracking, aParams);
		// MakeParams created a new local Java string, which is deleted once the call returns.
		AndroidJNI.DeleteLocalRef(aParams[0].l);
	}
	
	public void EventTracking(string iCategory, string iAction)
	{
		jvalue[] aParams = MakeParams(iCategory, iAction);
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_EventTracking_CA, aParams);
		AndroidJNI.DeleteLocalRef(aParams[0].l);
		AndroidJNI.DeleteLocalRef(aParams[1].l);
	}
	
	public void EventTracking(string iCategory, string iAction, string iLabel)
	{
		jvalue[] aParams = MakeParams(iCategory, iAction, iLabel);
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_EventTracking_CAL, aParams);
		AndroidJNI.DeleteLocalRef(aParams[0].l);
		AndroidJNI.DeleteLocalRef(aParams[1].l);
		AndroidJNI.DeleteLocalRef(aParams[2].l);
	}
	
	public void EventTracking(string iCategory, string iAction, string iLabel, long iValue)
	{
		jvalue[] aParams = MakeParams(iCategory, iAction, iLabel, iValue);
		// Only the three string arguments are deleted; the fourth is a plain long in the j field
		// and holds no reference.
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_EventTracking_CALV, aParams);
		AndroidJNI.DeleteLocalRef(aParams[0].l);
		AndroidJNI.DeleteLocalRef(aParams[1].l);
		AndroidJNI.DeleteLocalRef(aParams[2].l);
	}

	protected override void Initialize()
	{
		string aGameID = null;
		bool aTestMode = false;
		aGameID = "YOUR_UNITY_ADS_GAME_ID";
		Advertisements::Advertisement.Initialize(aGameID, aTestMode);
		
		mIsInitialize = false;
		mIsFullScreenAds = false;
		mIsUnityAds = false;
		mUnityAdsOptions = new Advertisements::ShowOptions();
		mUnityAdsOptions.resultCallback = OnFinishUnityAds;
		
		mReference_Activity = IntPtr.Zero;
		mFunction_OpenReview = IntPtr.Zero;
		mFunction_InitializeBanner = IntPtr.Zero;
		mFunction_TerminateBanner = IntPtr.Zero;
		mFunction_ShowFullScreenAds = IntPtr.Zero;
		mFunction_ScreenTracking = IntPtr.Zero;
		mFunction_EventTracking_CA = IntPtr.Zero;
		mFunction_EventTracking_CAL = IntPtr.Zero;
		mFunction_EventTracking_CALV = IntPtr.Zero;

		string aClassName = CombinePackage(ST_Settings.GetInstance().AndroidPackage, Native.ACTIVITY_CLASS_NAME);
		IntPtr aClass = AndroidJNI.FindClass(aClassName);
		// On failure the pending Java exception is cleared so later JNI calls do not run with it
		// set, and mIsInitialize stays false with every handle zero.
		if (IntPtr.Zero.Equals(aClass))
		{
			Debug.LogError(string.Format("Class \"{0}\" is not found.", aClassName));
			AndroidJNI.ExceptionClear();
			return;
		}

		// The activity instance is read from its static field sInstance, typed as the activity
		// class itself.
		IntPtr aInstance_Field = AndroidJNI.GetStaticFieldID(aClass, "sInstance", ST.JNISignature.Class(aClassName));
		IntPtr aInstance = AndroidJNI.GetStaticObjectField(aClass, aInstance_Field);
		mReference_Activity = AndroidJNI.NewGlobalRef(aInstance);
		// Each method ID is looked up by name and a signature built from a void return and the
		// argument types; the three EventTracking overloads differ only in signature: two strings,
		// three strings, or three strings and a long (J).
		mFunction_OpenReview = AndroidJNI.GetMethodID(aClass, "OpenReview", ST.JNISignature.Function("V"));
		mFunction_InitializeBanner = AndroidJNI.GetMethodID(aClass, "InitializeBanner", ST.JNISignature.Function("V"));
		mFunction_TerminateBanner = AndroidJNI.GetMethodID(aClass, "TerminateBanner", ST.JNISignature.Function("V"));
		mFunction_ShowFullScreenAds = AndroidJNI.GetMethodID(aClass, "ShowFullScreenAds", ST.JNISignature.Function("V"));
		mFunction_ScreenTracking = AndroidJNI.GetMethodID(aClass, "ScreenTracking", ST.JNISignature.Function("V", "Ljava/lang/String;"));
		mFunction_EventTracking_CA = AndroidJNI.GetMethodID(aClass, "EventTracking", ST.JNISignature.Function("V", "Ljava/lang/String;", "Ljava/lang/String;"));
		mFunction_EventTracking_CAL = AndroidJNI.GetMethodID(aClass, "EventTracking", ST.JNISignature.Function("V", "Ljava/lang/String;", "Ljava/lang/String;", "Ljava/lang/String;"));
		mFunction_EventTracking_CALV = AndroidJNI.GetMethodID(aClass, "EventTracking", ST.JNISignature.Function("V", "Ljava/lang/String;", "Ljava/lang/String;", "Ljava/lang/String;", "J"));

		mIsInitialize = true;
	}
	
	/// <summary>
	/// Re-running Initialize recreates the Unity Ads options and looks up the class and method IDs
	/// again.
	/// </summary>
	void OnCreateActivity()
	{
		Initialize();
	}
	
	void OnDestroyActivity()
	{
		mIsInitialize = false;
	}
	
	void OnFinishFullScreenAds()
	{
		mIsFullScreenAds = false;
		ST_Singleton<Game>.GetInstance().UpdateAds();
	}
	
	void OnFinishUnityAds(Advertisements::ShowResult iResult)
	{
		mIsFullScreenAds = false;
		ST_Singleton<Game>.GetInstance().UpdateAds();
	}
	
	/// <summary>
	/// Joins with '/', the separator JNI FindClass expects, so package "a/b" gives
	/// "a/b/MainActivity"; the package setting must already use '/' between its parts.
	/// </summary>
	static string CombinePackage(string iFirst, string iSecond)
	{
		return iFirst + '/' + iSecond;
	}

	static readonly jvalue[] NO_PARAMS = new jvalue[] { new jvalue() };
	/// <summary>
	/// Each argument fills the jvalue field matching its exact runtime type, so ("Menu", "Tap")
	/// gives two l fields; strings become new Java strings the caller must release with
	/// DeleteLocalRef, and any other type is unboxed as IntPtr, which throws for values that are
	/// not one.
	/// </summary>
	static jvalue[] MakeParams(params object[] iParams)
	{
		jvalue[] aJNIParams = new jvalue[iParams.Length];
		for (int i = 0; i < iParams.Length; i++)
		{
			jvalue aParam = new jvalue();
			
			object aValue = iParams[i];
			Type aType = aValue.GetType();
			if (aType == typeof(bool)) {
				aParam.z = (bool)aValue;
			}
			else if (aType == typeof(byte))
			{
				aParam.b = (byte)aValue;
			}
			else if (aType == typeof(char))
			{
				aParam.c = (char)aValue;
			}
			else if (aType == typeof(short))
			{
				aParam.s = (short)aValue;
			}
			else if (aType == typeof(int))
			{
				aParam.i = (int)aValue;
			}
			else if (aType == typeof(long))
			{
				aParam.j = (long)aValue;
			}
			else if (aType == typeof(float))
			{
				aParam.f = (float)aValue;
			}
			else if (aType == typeof(double))
			{
				aParam.d = (double)aValue;
			}
			else if (aType == typeof(string))
			{
				aParam.l = AndroidJNI.NewStringUTF((string)aValue);
			}
			else {
				aParam.l = (IntPtr)aValue;
			}

			aJNIParams[i] = aParam;
		}
		
		return aJNIParams;
	}
}
