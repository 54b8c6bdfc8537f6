/*
 * Drives a Java activity through JNI. Initialize finds the activity class, takes a global
 * reference to its static sInstance and caches the method IDs that the public calls use; most
 * calls then need initialization and a signed-in user before forwarding. Results of sign-in,
 * sign-out and friend loading reach the private On... handlers as strings, which parse JSON,
 * update mMyself or mFriends and raise the ST_GameServices events. Terminate releases the
 * reference and clears all state, and Initialize runs it first so setup can repeat.
 */
using System;
using UnityEngine;
using ST;
using System.Collections.Generic;

public class ST_GameServices_Android : MonoBehaviour, IGameServices
{
	private const string	ACTIVITY_PACKAGE				= "com/summer/time/studio/STFramework/Unity";
	private const string	ACTIVITY_CLASS_NAME				= "UnityGameActivity";

	/// <summary>
	/// Set only at the end of Initialize, after the class is found; while false, calls that check
	/// it return false without touching JNI.
	/// </summary>
	private bool			mIsInitialize;

	/// <summary>
	/// Global reference to the activity instance, so it stays valid across frames; Terminate
	/// deletes it.
	/// </summary>
	private IntPtr			mReference_Activity				= IntPtr.Zero;

	private IntPtr			mFunction_IsSignedIn			= IntPtr.Zero;
	private IntPtr			mFunction_BeginUserInitiatedSignIn	= IntPtr.Zero;
	private IntPtr			mFunction_SignOut				= IntPtr.Zero;
	private IntPtr			mFunction_GetMyself				= IntPtr.Zero;
	private IntPtr			mFunction_LoadFriends			= IntPtr.Zero;
	private IntPtr			mFunction_ShowLeaderboard		= IntPtr.Zero;
	private IntPtr			mFunction_ShowAchievements		= IntPtr.Zero;
	private IntPtr			mFunction_ReportScore			= IntPtr.Zero;
	private IntPtr			mFunction_ReportProgress		= IntPtr.Zero;

	private JSONParameters			mJSONParameters;
	private DownloadTextureCache	mImages;
	private User					mMyself;
	private ST.GameServices.Friends	mFriends;

	public bool IsLogin()
	{
		if(!mIsInitialize)
		{
			return	false;
		}

		// Asks Java each time; sign-in state is not cached on this side.
		return	AndroidJNI.CallBooleanMethod(mReference_Activity, mFunction_IsSignedIn, JNIUtility.NO_PARAMS);
	}

	public ST.GameServices.IUser GetMyself()
	{
		return	mMyself;
	}

	public ST.GameServices.Friends GetFriends()
	{
		return	mFriends;
	}

	public bool Login()
	{
		if(!mIsInitialize)
		{
			return	false;
		}

		// Already signed in counts as success, so a second sign-in flow is not started.
		if(IsLogin())
		{
			return	true;
		}

		// True means only that sign-in was requested; the outcome is reported through SignInEvent.
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_BeginUserInitiatedSignIn, JNIUtility.NO_PARAMS);
		return	true;
	}

	public bool Logout()
	{
		if(!mIsInitialize)
		{
			return	false;
		}

		// Not signed in already counts as logged out, so true comes back without calling Java.
		if(!IsLogin())
		{
			return	true;
		}

		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_SignOut, JNIUtility.NO_PARAMS);
		return	true;
	}

	public string GetMyself_JSON()
	{
		if(!IsLogin())
		{
			return	null;
		}

		return	AndroidJNI.CallStringMethod(mReference_Activity, mFunction_GetMyself, JNIUtility.NO_PARAMS);
	}

	public bool LoadFriends()
	{
		if(!IsLogin())
		{
			return	false;
		}

		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_LoadFriends, JNIUtility.NO_PARAMS);
		return	true;
	}

	public bool InviteFriends(List<string>	iFriendIDs)
	{
		return	false;	// not supported
	}

	public bool ShowLeaderboard(string	iLeaderboardID)
	{
		if(!mIsInitialize)
		{
			return	false;
		}

		if(!(IsLogin()))
		{
			return	false;
		}

		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_ShowLeaderboard, JNIUtility.MakeParams(iLeaderboardID));
		return	true;
	}

	public bool ShowAchievements()
	{
		if(!mIsInitialize)
		{
			return	false;
		}

		if(!(IsLogin()))
		{
			return	false;
		}
		
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_ShowAchievements, JNIUtility.NO_PARAMS);
		return	true;
	}

	public bool ReportScore(string	iLeaderboardID, long	iScore)
	{
		if(!mIsInitialize)
		{
			return	false;
		}

		if(!(IsLogin()))
		{
			return	false;
		}

		// MakeParams puts the long score in jvalue.j, matching the J in the ReportScore signature
		// built in Initialize.
		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_ReportScore, JNIUtility.MakeParams(iLeaderboardID, iScore));
		return	true;
	}

	public bool ReportProgress(string	iAchievementID, double	iProgress)
	{
		if(!mIsInitialize)
		{
			return	false;
		}

		if(!(IsLogin()))
		{
			return	false;
		}

		AndroidJNI.CallVoidMethod(mReference_Activity, mFunction_ReportProgress, JNIUtility.MakeParams(iAchievementID, iProgress));
		return	true;
	}

	/// <summary>
	/// Reuses the shared mJSONParameters, overwriting what it held before, and builds the user from
	/// it.
	/// </summary>
	private void OnSignInSucceeded(string	iJSONParameters)
	{
		mJSONParameters.SetParameters(iJSONParameters);

		mMyself	= new User(mJSONParameters);

		ST_GameServices.SignInEvent.Invoke(true);
	}

	private void	OnSignInFailed(string	iDummy)
	{
		ST_GameServices.SignInEvent.Invoke(false);
	}

	private void	OnSignOut(string	iDummy)
	{
		mMyself	= null;

		ST_GameServices.SignOutEvent.Invoke();
	}

	private void	OnLoadFriends(string	iJSONParameters)
	{
		// Cleared first, so after a failed load the friend list is empty rather than stale.
		mFriends.Clear();

		mJSONParameters.SetParameters(iJSONParameters);

		// Expects a JSON object with a Succeeded flag and, on success, a Friends list of user
		// objects.
		bool	aSucceeded	= mJSONParameters.GetBool("Succeeded");

		if(aSucceeded)
		{
			JSONList	aList	= mJSONParameters.GetList("Friends");

			for(var	i=0;i<aList.GetCount();++i)
			{
				ST.GameServices.IUser	aUser	= new User(aList.GetMap(i));
				// Keyed by ID; if two friends share an ID, Dictionary.Add throws and
				// LoadFriendsEvent is not raised.
				mFriends.Add(aUser.GetID(), aUser);
			}
		}

		ST_GameServices.LoadFriendsEvent.Invoke(aSucceeded);
	}

	private void	Initialize()
	{
		// Releases any earlier global reference and state, so Initialize can run again when the
		// activity is set up anew.
		Terminate();

		string	aClassName		= ACTIVITY_CLASS_NAME;
		string	aPackageName	= JNIUtility.CombinePackage(ACTIVITY_PACKAGE,	aClassName);
		IntPtr	aClass_Activity	= JNIUtility.GetClass(aPackageName);
		// Without the class, mIsInitialize stays false and calls that check it return false.
		if(IntPtr.Zero.Equals(aClass_Activity))
		{
			return;
		}

		IntPtr	aField_Instance			= AndroidJNI.GetStaticFieldID(aClass_Activity, "sInstance", JNISignature.Class(aPackageName));
		IntPtr	aReference_Activity_Tmp	= AndroidJNI.GetStaticObjectField(aClass_Activity, aField_Instance);
		// The field value is a local reference valid only during this call; the global one
		// survives later frames.
		mReference_Activity	= AndroidJNI.NewGlobalRef(aReference_Activity_Tmp);

		// Each signature must match the Java method exactly, e.g. ReportScore needs
		// (Ljava/lang/String;J)V; a mismatch yields a zero method ID.
		mFunction_IsSignedIn				= AndroidJNI.GetMethodID(aClass_Activity, "IsSignedIn",					JNISignature.Function(JNISignature.BOOL));
		mFunction_BeginUserInitiatedSignIn	= AndroidJNI.GetMethodID(aClass_Activity, "BeginUserInitiatedSignIn",	JNISignature.Function(JNISignature.VOID));
		mFunction_SignOut					= AndroidJNI.GetMethodID(aClass_Activity, "SignOut",					JNISignature.Function(JNISignature.VOID));
		mFunction_GetMyself					= AndroidJNI.GetMethodID(aClass_Activity, "GetMyself",					JNISignature.Function(JNISignature.STRING));
		mFunction_LoadFriends				= AndroidJNI.GetMethodID(aClass_Activity, "LoadFriends",				JNISignature.Function(JNISignature.VOID));
		mFunction_ShowLeaderboard			= AndroidJNI.GetMethodID(aClass_Activity, "ShowLeaderboard",			JNISignature.Function(JNISignature.VOID,	JNISignature.STRING));
		mFunction_ShowAchievements			= AndroidJNI.GetMethodID(aClass_Activity, "ShowAchievements",			JNISignature.Function(JNISignature.VOID));
		mFunction_ReportScore				= AndroidJNI.GetMethodID(aClass_Activity, "ReportScore",				JNISignature.Function(JNISignature.VOID,	JNISignature.STRING,	JNISignature.LONG));
		mFunction_ReportProgress			= AndroidJNI.GetMethodID(aClass_Activity, "ReportProgress",				JNISignature.Function(JNISignature.VOID,	JNISignature.STRING,	JNISignature.DOUBLE));

		mJSONParameters	= new JSONParameters();
		mImages			= new DownloadTextureCache();
		mFriends		= new ST.GameServices.Friends();

		mImages.SetMonoBehaviour(this);

		// Set before the login check below, since IsLogin returns false until this is true.
		mIsInitialize	= true;

		// Rebuilds the current user when Java is already signed in, for example when the activity
		// is set up again, and raises SignInEvent(true).
		if(IsLogin() && mMyself == null)
		{
			OnSignInSucceeded(GetMyself_JSON());
		}
	}

	private void	Terminate()
	{
		if(mImages != null)
		{
			mImages.Clear();
		}

		mIsInitialize	= false;

		if(!IntPtr.Zero.Equals(mReference_Activity))
		{
			AndroidJNI.DeleteGlobalRef(mReference_Activity);
		}
		mReference_Activity					= IntPtr.Zero;

		mFunction_IsSignedIn				= IntPtr.Zero;
		mFunction_BeginUserInitiatedSignIn	= IntPtr.Zero;
		mFunction_SignOut					= IntPtr.Zero;
		mFunction_GetMyself					= IntPtr.Zero;
		mFunction_LoadFriends				= IntPtr.Zero;
		mFunction_ShowLeaderboard			= IntPtr.Zero;
		mFunction_ShowAchievements			= IntPtr.Zero;
		mFunction_ReportScore				= IntPtr.Zero;
		mFunction_ReportProgress			= IntPtr.Zero;

		mJSONParameters	= null;
		mImages			= null;
		mMyself			= null;
		mFriends		= null;
	}

	private void Awake()
	{
		Initialize();
	}

	private void OnDestroy()
	{
		Terminate();
	}

	private void OnSetupActivity()
	{
		Initialize();
	}

	private void OnDestroyActivity()
	{
		Terminate();
	}

	/// <summary>
	/// Static so User, which holds no component, can reach the texture cache through the
	/// ST_GameServices singleton's GameObject; null if either is missing.
	/// </summary>
	private static Texture2D	LoadImage(string	iURL)
	{
		ST_GameServices	aGameServices	= ST_GameServices.GetInstance();
		if(aGameServices == null)
		{
			return	null;
		}

		ST_GameServices_Android	aGameServices_Android	= aGameServices.GetComponent<ST_GameServices_Android>();
		if(aGameServices_Android == null)
		{
			return	null;
		}

		object	aObject	= aGameServices_Android.mImages.LoadTexture(iURL);

		return	(aObject as Texture2D);
	}

	/// <summary>
	/// One player read from JSON: the ID is read unconditionally, while Name and ImageURL are null
	/// when absent.
	/// </summary>
	private class User
		:	ST.GameServices.IUser
	{
		private string	mID;
		private string	mName;
		private string	mImageURL;

		public User(JSONMap	iUser)
		{
			mID		= iUser.GetString("ID");
			mName	= iUser.Is("Name") ? iUser.GetString("Name") : null;
			mImageURL	= iUser.Is("ImageURL") ? iUser.GetString("ImageURL") : null;
		}

		string	ST.GameServices.IUser.GetID()
		{
			return	mID;
		}

		string	ST.GameServices.IUser.GetName()
		{
			return	mName;
		}

		Texture2D	ST.GameServices.IUser.GetImage()
		{
			return	(mImageURL != null) ? ST_GameServices_Android.LoadImage(mImageURL) : null;
		}
	}
}
