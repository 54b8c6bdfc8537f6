using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Services
{
	/// <summary>
	/// This is a user and information service for Android version.
	/// The default portion is almost the same as the two platform.
	/// However, the persistence method will be difference
	/// in Android and iOS environment.
	/// </summary>
    public class PersistentServiceAndroid
    {
		#region Java interface
        /// <summary>
        /// The Java class is bound when this type is first used, so every member here needs the
        /// Android runtime.
        /// </summary>
        private static AndroidJavaClass clsPersistentService = new AndroidJavaClass("com.cyvanix.sdk.unity.PersistentService");
		#endregion

        
        // Used by automatic backup
        static AndroidJavaObject objBackupManager = null;
        
        /// <summary>
		/// Add user identifier(FAS) and user token(FAS).
		/// </summary>
		/// <param name="userIdentifier">User identifier(FAS).</param>
		/// <param name="userToken">User token(FAS).</param>
		/// <param name="password">
		/// Authentication key. Usually specify no validity application uuid(FAS).
		/// </param>
		/// <param name="environment">Development environment, production environment</param>
        public static void AddUserIdentifier(string userIdentifier, string userToken, string password, FAS.ProvisioningEnvironment environment)
        {
            // The new entry is appended to the stored list with no duplicate check, so adding the
            // same user twice stores two entries.
            List<Dictionary<string, string>> userIdAndTokenList;
			// Load a list in PreferenceManager
			PersistentServiceAndroid.UserCertifications(out userIdAndTokenList, password, environment);

			// Add one user credentials
            Dictionary<string, string> userCertification = new Dictionary<string, string>();
            userCertification.Add("userIdentifier", userIdentifier);
            userCertification.Add("userToken", userToken);

			userIdAndTokenList.Add(userCertification);

			// Serialize the list and save in PreferenceManager
            string userIdAndTokenListSerialized = Json.Serialize(userIdAndTokenList);
            // The environment is passed as its integer value, so entries are kept per environment.
            clsPersistentService.CallStatic("saveUserListWithEnvironment", userIdAndTokenListSerialized, password, (int)environment);
            
            //Backup
            if(objBackupManager == null)
            {
                objBackupManager= new AndroidJavaObject("com.cyvanix.sdk.unity.TheBackupAgent");
            }
            objBackupManager.Call("RequestBackup");
        }

        /// <summary>
		/// Get user identifier list(FAS) and user token list(FAS).
		/// </summary>
		/// <returns>
		/// The certification(FAS).
		/// </returns>
		/// <param name='userIdAndTokenList'>
		/// Output user identifier list(FAS) and user token list(FAS).
		/// </param>
		/// <param name='password'>
		/// Authentication key. Usually specify no validity application uuid(FAS).
		/// </param>
        public static void UserCertifications(out List<Dictionary<string, string>> userIdAndTokenList, string password)
        {
			// Load a list in PreferenceManager
            string userIdAndTokenListJson = clsPersistentService.CallStatic<string>("loadUserList", password);

			// Deserialize the list and return to caller
			userIdAndTokenList = new List<Dictionary<string, string>>();

			// A missing or empty stored string gives an empty list, not null.
			if(string.IsNullOrEmpty(userIdAndTokenListJson) == true)
			{
				return;
			}

			try
			{
				IList userIdAndTokenSerialized = (IList)Json.Deserialize(userIdAndTokenListJson);

	            foreach (IDictionary userIdAndTokenMap in userIdAndTokenSerialized)
	            {
	                Dictionary<string, string> userIdAndTokenMapConvert = new Dictionary<string, string>();
	                userIdAndTokenMapConvert.Add("userIdentifier", (string)userIdAndTokenMap["userIdentifier"]);
	                userIdAndTokenMapConvert.Add("userToken", (string)userIdAndTokenMap["userToken"]);

	                userIdAndTokenList.Add(userIdAndTokenMapConvert);
	            }
			}
			catch
			{
				userIdAndTokenList.Clear();
			}
        }

        /// <summary>
		/// Get user identifier list(FAS) and user token list(FAS).
		/// </summary>
		/// <returns>
		/// The certification(FAS).
		/// </returns>
		/// <param name='userIdAndTokenList'>
		/// Output user identifier list(FAS) and user token list(FAS).
		/// </param>
		/// <param name='password'>
		/// Authentication key. Usually specify no validity application uuid(FAS).
		/// </param>
        public static void UserCertifications(out List<Dictionary<string, string>> userIdAndTokenList, string password, FAS.ProvisioningEnvironment environment)
        {
			// Load a list in PreferenceManager
            string userIdAndTokenListJson = clsPersistentService.CallStatic<string>("loadUserListWithEnvironment", password, (int)environment);

			// Deserialize the list and return to caller
			userIdAndTokenList = new List<Dictionary<string, string>>();

			if(string.IsNullOrEmpty(userIdAndTokenListJson) == true)
			{
				return;
			}

			try
			{
				IList userIdAndTokenSerialized = (IList)Json.Deserialize(userIdAndTokenListJson);

	            foreach (IDictionary userIdAndTokenMap in userIdAndTokenSerialized)
	            {
	                Dictionary<string, string> userIdAndTokenMapConvert = new Dictionary<string, string>();
	                userIdAndTokenMapConvert.Add("userIdentifier", (string)userIdAndTokenMap["userIdentifier"]);
	                userIdAndTokenMapConvert.Add("userToken", (string)userIdAndTokenMap["userToken"]);

	                userIdAndTokenList.Add(userIdAndTokenMapConvert);
	            }
			}
			catch
			{
				userIdAndTokenList.Clear();
			}
        }

/// <summary>
/// These two members deal with moving users from the older list that has no environment into the
/// list for each environment.
/// </summary>
public static bool IsConvertedV024()
{
    return clsPersistentService.CallStatic<bool>("IsConvertedV024");
}

public static void ConvertV024UserList()
{
    List<Dictionary<string, string>> userIdAndTokenList;
    // Entries are read from the older list and re-added under the current environment. The older
    // list is removed and the converted flag is set only afterwards, so an interruption before
    // that leaves the older list in place.
    UserCertifications(out userIdAndTokenList, FAS.Instance.Uuid);

    foreach(Dictionary<string, string> map in userIdAndTokenList)
    {
        AddUserIdentifier(map["userIdentifier"], map["userToken"], FAS.Instance.Uuid, FAS.Instance.Environment);
    }

    clsPersistentService.CallStatic("RemoveV024UserList");
    clsPersistentService.CallStatic("SetV024IsConverted");
}
    }
}
