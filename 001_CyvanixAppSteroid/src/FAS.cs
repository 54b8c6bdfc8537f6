/*
 * Keeps one persistent Unity component that holds the SDK's client, its configuration and its
 * startup state, and exposes static wrappers that forward each call to a service on that client.
 * Callers run Init first. Init stores the app id, key, log level and environment on the lazily
 * created singleton. Creating the singleton runs Awake, which builds the WWWRunner and Client;
 * Start then requests provisioning and retries on a timer until a host arrives. Only that success
 * sets the static Host and the Initialized flag, and a changed host logs the user out first.
 * PlayerPrefs keep the last SDK version and the encrypted app id, so the text cache and the saved
 * sign-up users are dropped when either value changes.
 */
using System;
using System.Collections.Generic;
using Cyvanix.AppSteroid.Services;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Util;
using Cyvanix.AppSteroid.Net;

namespace Cyvanix.AppSteroid {

    /// <summary>
    /// Lives on a GameObject named FAS that survives scene loads. Static members reach its state
    /// through Instance, which can create it, or through the instance field, which cannot.
    /// </summary>
    public class FAS : UnityEngine.MonoBehaviour {
        /// <summary>
        /// Assigned only by the Instance getter, so a FAS component added any other way is not the
        /// one the static members use. CurrentUser and GetProvisioning read this field directly, so
        /// it must already be set when they run.
        /// </summary>
        protected static FAS instance = null;
        /// <summary>
        /// Built in Awake with this component as its owner. Every wrapper below reaches its service
        /// through this object, either via the Client property or via the field itself.
        /// </summary>
        protected Client client = null;
        protected Models.User currentUser = null;
        /// <summary>
        /// Public, so it can be set in the Inspector, but Init overwrites it. GetProvisioning sends
        /// this value to the provisioning lookup, and the provisioning dialog displays it.
        /// </summary>
        public ProvisioningEnvironment Environment = ProvisioningEnvironment.Production;
        /// <summary>
        /// Displayed next to Environment in the dialog that ValidateProvisioning shows, so the two
        /// environments can be compared.
        /// </summary>
        private static ProvisioningEnvironment builtEnvironment;
        /// <summary>
        /// Stored by Init. Its default of false matches the value that the shorter Init overloads
        /// pass.
        /// </summary>
        public bool RegisterPushRequestOnStart = false;
        /// <summary>
        /// Seconds to wait after a failed provisioning lookup before trying again. With the default
        /// of 5, a lookup that fails at t=0 is retried at about t=5, then at t=10 if that one fails
        /// too, and so on until one succeeds.
        /// </summary>
        public float GetProvisioningRetryInterval = 5;
        private static Action<bool> hs = null;
        /// <summary>
        /// Checked in OnApplicationPause to decide whether to re-log the user when the app resumes.
        /// Init sets it, and the shorter Init overloads pass true.
        /// </summary>
        private bool reloginOnResume = true;
        /// <summary>
        /// Compared with the string saved under FASVersion in PlayerPrefs. When the two differ,
        /// TextCache is cleared once and this value is saved, so the cache is cleared only on the
        /// first run after the SDK version changes.
        /// </summary>
        public static readonly string Version = "0.2.5";
        public static readonly string SchemeHttps = "https";
        /// <summary>
        /// Empty until provisioning succeeds; GetProvisioning then stores the returned host here
        /// before it sets Initialized.
        /// </summary>
        public static string Host = string.Empty;
        /// <summary>
        /// Request header field names. The Accept header carries HeaderAcceptMediaType as its
        /// value.
        /// </summary>
        public static readonly string ReqestHeaderFieldAccept = "Accept";
        public static readonly string HeaderAcceptMediaType = "application/vnd.cyvanix-v1+json";
        public static readonly string HeaderApplicationId = "X-Cyvanix-Application-Id";
        public static readonly string HeaderDeviceId = "X-Cyvanix-Device-Id";
        public static readonly string HeaderDevicePlatform = "X-Cyvanix-Device-Platform";
        public static readonly string HeaderSessionToken = "X-Cyvanix-Session-Token";
        public static readonly string HeaderSignature = "X-Cyvanix-Signature";
        public static readonly string HeaderSDKVersion = "X-Cyvanix-SDK-Version";
        public static readonly string HeaderContentType = "Content-Type";
        /// <summary>
        /// Platform identifier strings for Unity iOS and Android builds.
        /// </summary>
        public static readonly string PlatformIOS = "Unity-iOS";
        public static readonly string PlatformAndroid = "Unity-Android";
        /// <summary>
        /// Page used when a wrapper is called without a page number. The forum thread and comment
        /// lists and the friendship request lists use this value; the group wrappers use
        /// GroupService.DefaultPageNumber instead.
        /// </summary>
        public static readonly uint DefaultPageNumber = 1;
        /// <summary>
        /// Base address of the provisioning service. It is static and writable, so one value is
        /// shared by the whole process.
        /// </summary>
        public static string ProvisioningEndPoint = "https://provisioning.cyvanix.com/";

        private static Action<Error> hu = null;

        /// <summary>
        /// Ordered by severity because the checks compare with &lt;=. With LogLevel Warning (1), an
        /// error message passes 1 &lt;= 2 and is logged; with None (3), 3 &lt;= 2 fails and errors
        /// are silenced.
        /// </summary>
        public enum LogLevels {
            Verbose = 0,
            Warning = 1,
            Error = 2,
            None = 3
        }

        /// <summary>
        /// Selects which provisioning environment is queried. Production is also the default value
        /// of the Environment field.
        /// </summary>
        public enum ProvisioningEnvironment {
            Production = 0,
            Development = 1
        }

        //================================================================================
        // Properties
        //================================================================================

        public static FAS Instance
        {
            // First access creates the singleton: a new GameObject named FAS receives the
            // component. Unity runs Awake inside AddComponent, so client and WWWRunner already
            // exist when the getter returns.
            get
            {
                if (instance == null) {
                    var go = new UnityEngine.GameObject("FAS");
                    instance = go.AddComponent<FAS>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Created in Awake. The protected setter limits assignment to FAS and its subclasses.
        /// </summary>
        public WWWRunner WWWRunner { get; protected set; }

        public Client Client
        {
            get { return client; }
        }

        /// <summary>
        /// Reads and writes the user on the client through the instance field rather than Instance.
        /// It therefore never creates the singleton, and the singleton must already exist when this
        /// is used.
        /// </summary>
        public static Models.User CurrentUser {
            get { return instance.Client.User; }
            set { instance.client.User = value; }
        }

        /// <summary>
        /// False until a provisioning lookup succeeds in GetProvisioning; Init by itself does not
        /// set it. SignUp reports NotInitialized while this is false.
        /// </summary>
        public static bool Initialized { get; protected set; }

        public UnityEngine.Texture2D AppIcon { get; protected set; }

        /// <summary>
        /// The app id. It is set only through Init, and both SignUp and the provisioning lookup
        /// send it.
        /// </summary>
        public string Uuid { get; protected set; }

        public string AppSecretKey { get; protected set; }

        public string GcmProjectId { get; protected set; }

        public string GcmApiKey { get; protected set; }

        /// <summary>
        /// Until Init runs, this holds the enum default, Verbose (0). The error log in
        /// GetProvisioning is therefore not suppressed before Init.
        /// </summary>
        public LogLevels LogLevel { get; protected set; }

        //================================================================================
        // Initialize
        //================================================================================

        public static void Init(UnityEngine.Texture2D appIcon, string uuid, string appSecretKey, ProvisioningEnvironment environment)
        {
            // Passes empty Gcm ids, so no push ids are set. It also uses Error logging, no push
            // registration on start, and relogin on resume.
            Init(appIcon, uuid, appSecretKey, environment, string.Empty, string.Empty, LogLevels.Error, false, true);
        }

        public static void Init(UnityEngine.Texture2D appIcon, string uuid, string appSecretKey, ProvisioningEnvironment environment, string gcmProjectId, string gcmApiKey)
        {
            // Uses the same defaults as the four-argument form, except that the Gcm ids are passed
            // through.
            Init(appIcon, uuid, appSecretKey, environment, gcmProjectId, gcmApiKey, LogLevels.Error, false, true);
        }

        public static void Init(UnityEngine.Texture2D appIcon, string uuid, string appSecretKey, ProvisioningEnvironment environment, string gcmProjectId, string gcmApiKey, LogLevels logLevel, bool registerPushRequestOnStart, bool reloginOnResume)
        {
            // Runs before the uuid check, so even an Init with an empty uuid clears a stale text
            // cache.
            ValidateVersion();

            // A null or empty uuid stops here, before any setting is stored and before the app id
            // comparison. This path does not create the singleton.
            if (String.IsNullOrEmpty(uuid)) {
                return;
            }

            // Both Gcm values must be non-empty; if only one is supplied, both are ignored.
            if (!string.IsNullOrEmpty(gcmProjectId) && !string.IsNullOrEmpty(gcmApiKey)) {
                RemoteNotificationAndroid.SetIdAndApiKey(gcmProjectId, gcmApiKey);
            }

            // This may be the first use of Instance, which creates the singleton. Its Start runs
            // before its first frame update and reads Uuid and Environment, so Init has to run
            // before that point for provisioning to use these values.
            Instance.Uuid = uuid;
            Instance.AppIcon = appIcon;
            Instance.AppSecretKey = appSecretKey;
            Instance.LogLevel = logLevel;
            Instance.RegisterPushRequestOnStart = registerPushRequestOnStart;
            Instance.Environment = environment;
            Instance.reloginOnResume = reloginOnResume;

            // The app id is stored encrypted under FASUUid. When the decrypted stored value
            // differs from uuid, the new id is encrypted and saved, and the saved sign-up user
            // list is deleted along with the change.
            if (Util.Cipher.Decrypt(UnityEngine.PlayerPrefs.GetString("FASUUid", string.Empty)) != uuid) {
                UnityEngine.PlayerPrefs.SetString("FASUUid", Cyvanix.AppSteroid.Util.Cipher.Encrypt(uuid));
                Services.UserService.DeleteSignUpUserList();
            }
        }

        private static void ValidateVersion()
        {
            // A missing key reads as an empty string, which differs from Version, so the very
            // first run also clears the cache and saves the version.
            if (UnityEngine.PlayerPrefs.GetString("FASVersion", string.Empty) != Version) {
                TextCache.Clear();
                UnityEngine.PlayerPrefs.SetString("FASVersion", Version);
            }
        }

        /// <summary>
        /// When ProvisioningIsValid reports false, shows an OK/Cancel dialog listing
        /// builtEnvironment and Instance.Environment. The dialog callback ignores the user's
        /// choice.
        /// </summary>
        private static void ValidateProvisioning()
        {
            if (!ProvisioningIsValid()) {
                DialogManager.Instance.SetLabel("OK", "Cancel", "close");
                DialogManager.Instance.ShowSubmitDialog("Provisioning is invalid", "Build = " + builtEnvironment.ToString() + "\nAppSteroid = " + Instance.Environment.ToString(),
                                                        delegate(bool del) {
                });
            }
        }

        /// <summary>
        /// Returns true in every case, so ValidateProvisioning treats provisioning as valid.
        /// </summary>
        public static bool ProvisioningIsValid()
        {
            return true;
        }

        //================================================================================
        // User（FASUserに移行完了したため廃止）
        //================================================================================

        [Obsolete("SignUp is deprecated. Please use instead of \"FASUser.SignUp\"", false)]
        public static void SignUp(Action<Models.User, Error> callback)
        {
            // Signs up with an empty user name. The call passes through the two-argument overload
            // to the full SignUp with an empty description and no profile image.
            SignUp(String.Empty, callback);
        }

        [Obsolete("SignUp is deprecated. Please use instead of \"FASUser.SignUp\"", false)]
        public static void SignUp(string userName, Action<Models.User, Error> callback)
        {
            // Fills in an empty description and a null profile image.
            SignUp(userName, string.Empty, null, callback);
        }

        [Obsolete("SignUp is deprecated. Please use instead of \"FASUser.SignUp\"", false)]
        public static void SignUp(string userName, string description, Action<Models.User, Error> callback)
        {
            // Adds a null profile image to the given name and description.
            SignUp(userName, description, null, callback);
        }

        [Obsolete("SignUp is deprecated. Please use instead of \"FASUser.SignUp\"", false)]
        public static void SignUp(string userName, UnityEngine.Texture2D profileImage, Action<Models.User, Error> callback)
        {
            // Adds an empty description to the given name and image.
            SignUp(userName, string.Empty, profileImage, callback);
        }

        [Obsolete("SignUp is deprecated. Please use instead of \"FASUser.SignUp\"", false)]
        public static void SignUp(string userName, string description, UnityEngine.Texture2D profileImage, Action<Models.User, Error> callback)
        {
            // Unlike the other wrappers, this one checks Initialized. If provisioning has not
            // finished, NotInitialized is reported through the callback synchronously and no
            // request is made.
            if (!Initialized) {
                callback(null, new Error((int)Error.ErrorCode.NotInitialized, Error.ErrorCode.NotInitialized.ToString()));
                return;
            }
            // Sends the app id stored by Init together with the sign-up data.
            Instance.Client.UserServece.SignUp(Instance.Uuid, userName, description, profileImage, callback);
        }

        [Obsolete("DeleteSavedUser is deprecated. Please use instead of \"FASUser.DeleteSavedUser\"", false)]
        public static void DeleteSavedUser()
        {
            // Clears the existing user held by the client.
            Instance.Client.DeleteExistUser();
        }

        [Obsolete("LogIn is deprecated. Please use instead of \"FASUser.LogIn\"", false)]
        public static void LogIn(string userId, string userToken, Action<Error> callback)
        {
            // Fills in UserService.DefaultTokenLifeTime as the token lifetime.
            LogIn(userId, userToken, Services.UserService.DefaultTokenLifeTime, callback);
        }

        [Obsolete("LogIn is deprecated. Please use instead of \"FASUser.LogIn\"", false)]
        public static void LogIn(string userId, string userToken, int lifeTime, Action<Error> callback)
        {
            // Passes id, token and lifetime to the user service without checking Initialized.
            Instance.Client.UserServece.LogIn(userId, userToken, lifeTime, callback);
        }

        [Obsolete("RelogIn is deprecated. Please use instead of \"client.UserServece.ReLogIn\"", false)]
        public static void RelogIn(Action<Error> callback)
        {
            // With no current user, the callback receives NotLogIn at once. Otherwise the stored
            // Id and Token are sent again through FASUser.LogIn. Because CurrentUser reads the
            // instance field, the singleton must already exist.
            if (CurrentUser == null) {
                callback(new Error(Error.ErrorCode.NotLogIn));
            }
            else {
                FASUser.LogIn(CurrentUser.Id, CurrentUser.Token, callback);
            }
        }

        [Obsolete("LogOut is deprecated. Please use instead of \"FASUser.LogOut\"", false)]
        public static void LogOut()
        {
            Instance.Client.UserServece.LogOut();
        }

        [Obsolete("IsLoggedIn is deprecated. Please use instead of \"FASUser.IsLoggedIn\"", false)]
        public static bool IsLoggedIn()
        {
            // Login state comes from the client's access token alone, not from CurrentUser.
            var val = Instance.Client.AccessToken.IsValid();
            return val;
        }

        [Obsolete("GetSnsAccountList is deprecated. Please use instead of \"FASUser.GetSnsAccountList\"", false)]
        public static void GetSnsAccountList(Action<IList<Cyvanix.AppSteroid.Models.SnsAccount>, Error> callback)
        {
            // The remaining user wrappers forward their arguments and callback to the user service
            // without any check of their own.
            Instance.Client.UserServece.LoadSnsAccounts(callback);
        }

        [Obsolete("SetSnsAccount is deprecated. Please use instead of \"FASUser.SetSnsAccount\"", false)]
        public static void SetSnsAccount(string uid, string provider, Action<Cyvanix.AppSteroid.Models.SnsAccount, Error> callback)
        {
            Instance.Client.UserServece.SetSnsAccount(uid, provider, callback);
        }

        [Obsolete("DeleteSnsAccount is deprecated. Please use instead of \"FASUser.DeleteSnsAccount\"", false)]
        public static void DeleteSnsAccount(string id, Action<Error> callback)
        {
            Instance.Client.UserServece.DeleteSnsAccount(id, callback);
        }

        [Obsolete("GetAccount is deprecated. Please use instead of \"FASUser.GetAccount\"", false)]
        public static void GetAccount(Action<Cyvanix.AppSteroid.Models.User, Error> callback)
        {
            Instance.Client.UserServece.GetAccount(callback);
        }

        [Obsolete("GetAccountFromCache is deprecated. Please use instead of \"FASUser.GetAccountFromCache\"", false)]
        public static void GetAccountFromCache(Action<Cyvanix.AppSteroid.Models.User, Error> callback)
        {
            Instance.Client.UserServece.GetAccountFromCache(callback);
        }

        [Obsolete("PatchAccount is deprecated. Please use instead of \"FASUser.PatchAccount\"", false)]
        public static void PatchAccount(string name, string description, UnityEngine.Texture2D profileImage, Action<Cyvanix.AppSteroid.Models.User, Error> callback)
        {
            Instance.Client.UserServece.PatchAccount(name, description, profileImage, callback);
        }

        [Obsolete("GetUser is deprecated. Please use instead of \"FASUser.GetUser\"", false)]
        public static void GetUser(string id, Action<Cyvanix.AppSteroid.Models.User, Error> callback)
        {
            Instance.Client.UserServece.GetUser(id, callback);
        }

        [Obsolete("GetUserList is deprecated. Please use instead of \"FASUser.GetUserList\"", false)]
        public static void GetUserList(string uid, string provider, Action<IList<Cyvanix.AppSteroid.Models.User>, Error> callback)
        {
            Instance.Client.UserServece.GetUserList(uid, provider, callback);
        }

        [Obsolete("SaveSignUpUser is deprecated. Please use instead of \"FASUser.SaveSignUpUser\"", false)]
        public static void SaveSignUpUser(Models.User user)
        {
            // Hands the user to the service, which records it in the sign-up list that Init
            // deletes when the app id changes.
            Instance.Client.UserServece.SaveSignUpUser(user);
        }

        [Obsolete("LoadSignedUpUsers is deprecated. Please use instead of \"FASUser.LoadSignedUpUsers\"", false)]
        public static System.Collections.Generic.List<Models.User> LoadSignedUpUsers()
        {
            return Instance.Client.UserServece.LoadSignedUpUsers();
        }

        //================================================================================
        // Notification
        //================================================================================

        [Obsolete("RegisterRemoteNotification is deprecated. Please use instead of \"FASNotification.RegisterRemoteNotification\"", false)]
        public static void RegisterRemoteNotification(Action<Error> callback)
        {
            // The notification wrappers forward only the callback; Init configures the push ids
            // separately.
            Instance.Client.NotificationService.Register(callback);
        }

        [Obsolete("UnregisterRemoteNotification is deprecated. Please use instead of \"FASNotification.UnregisterRemoteNotification\"", false)]
        public static void UnregisterRemoteNotification(Action<Error> callback)
        {
            Instance.Client.NotificationService.Unregister(callback);
        }

        //================================================================================
        // Forum
        //================================================================================

        [Obsolete("GetForumThreads is deprecated. Please use instead of \"FASForum.GetForumThreads\"", false)]
        public static void GetForumThreads(Action<IList<Models.Thread>, Error> callback)
        {
            // The service also returns list metadata. This wrapper drops it and passes only the
            // threads and the error, here for page DefaultPageNumber (1).
            Instance.Client.ForumService.GetThreadList(DefaultPageNumber, (threads, meta, error) => {
                callback(threads, error);
            });
        }

        [Obsolete("GetForumThreads is deprecated. Please use instead of \"FASForum.GetForumThreads\"", false)]
        public static void GetForumThreads(uint page, Action<IList<Models.Thread>, Error> callback)
        {
            // Same as above, but for the page the caller gives.
            Instance.Client.ForumService.GetThreadList(page, (threads, meta, error) => {
                callback(threads, error);
            });
        }

        [Obsolete("CreateThread is deprecated. Please use instead of \"FASForum.CreateThread\"", false)]
        public static void CreateThread(string text, UnityEngine.Texture2D clipImage, Action<Models.Thread, Error> callback)
        {
            // Passes the text and the optional clip image straight to the forum service.
            Instance.Client.ForumService.CreateThread(text, clipImage, callback);
        }

        [Obsolete("DeleteThread is deprecated. Please use instead of \"FASForum.DeleteThread\"", false)]
        public static void DeleteThread(string threadId, Action<Error> callback)
        {
            Instance.Client.ForumService.DeleteThread(threadId, callback);
        }

        [Obsolete("GetCommentList is deprecated. Please use instead of \"FASForum.GetCommentList\"", false)]
        public static void GetThreadComments(string threadId, Action<IList<Models.Comment>, Error> callback)
        {
            // Uses page DefaultPageNumber (1). As with the thread list, the metadata argument is
            // discarded before the callback runs.
            Instance.Client.ForumService.GetCommentList(threadId, DefaultPageNumber, (comments, meta, error) => {
                callback(comments, error);
            });
        }

        [Obsolete("GetThreadComments is deprecated. Please use instead of \"FASForum.GetThreadComments\"", false)]
        public static void GetThreadComments(string threadId, uint page, Action<IList<Models.Comment>, Error> callback)
        {
            // Same as above for an explicit page.
            Instance.Client.ForumService.GetCommentList(threadId, page, (comments, meta, error) => {
                callback(comments, error);
            });
        }

        [Obsolete("SubscribeThread is deprecated. Please use instead of \"FASForum.Subscribe\"", false)]
        public static void Subscribe(string threadId, Action<Models.Thread, Error> callback)
        {
            // Has the same name and string parameter as the group Subscribe below. Overload
            // resolution chooses between them by the callback's delegate type, Thread versus
            // Group.
            Instance.Client.ForumService.SubscribeThread(threadId, callback);
        }

        [Obsolete("UnsubscribeThread is deprecated. Please use instead of \"FASForum.Unsubscribe\"", false)]
        public static void Unsubscribe(string threadId, Action<Error> callback)
        {
            // Its callback takes only an Error, whereas the group Unsubscribe below also returns
            // the Group.
            Instance.Client.ForumService.UnsubscribeThread(threadId, callback);
        }

        [Obsolete("LikeThread is deprecated.", false)]
        public static void LikeThread(string threadId, Action<Models.Thread, Error> callback)
        {
            // Goes through the client field instead of the Client property; the property returns
            // that same field, so the target is the same object.
            Instance.client.ForumService.LikeThread(threadId, callback);
        }

        [Obsolete("UnlikeThread is deprecated.", false)]
        public static void UnlikeThread(string threadId, Action<Error> callback)
        {
          Instance.client.ForumService.UnlikeThread(threadId, callback);
        }

        [Obsolete("AddComment is deprecated. Please use instead of \"FASForum.AddComment\"", false)]
        public static void AddComment(string threadId, string text, UnityEngine.Texture2D clipImage, Action<Models.Comment, Error> callback)
        {
            // The comment wrappers forward thread or comment ids, text and optional clip image
            // unchanged.
            Instance.Client.ForumService.AddComment(threadId, text, clipImage, callback);
        }

        [Obsolete("EditComment is deprecated. Please use instead of \"FASForum.EditComment\"", false)]
        public static void EditComment(string commentId, string text, UnityEngine.Texture2D clipImage, Action<Models.Comment, Error> callback)
        {
            Instance.Client.ForumService.EditComment(commentId, text, clipImage, callback);
        }

        [Obsolete("DeleteComment is deprecated. Please use instead of \"FASForum.DeleteComment\"", false)]
        public static void DeleteComment(string commentId, Action<Error> callback)
        {
            Instance.Client.ForumService.DeleteComment(commentId, callback);
        }
  
        [Obsolete("LikeComment is deprecated. Please use instead of \"FASForum.LikeComment\"", false)]
        public static void LikeComment(string commentId, Action<Models.Comment, Error> callback)
        {
            // Returns the updated comment; UnlikeComment below returns only an error.
            Instance.client.ForumService.LikeComment(commentId, callback);
        }

        [Obsolete("UnlikeComment is deprecated. Please use instead of \"FASForum.UnlikeComment\"", false)]
        public static void UnlikeComment(string commentId, Action<Error> callback)
        {
            Instance.client.ForumService.UnlikeComment(commentId, callback);
        }

        //================================================================================
        // Storage
        //================================================================================

        [Obsolete("KeyValueStoreSynchronize is deprecated. Please use instead of \"FASStorage.Synchronize\"", false)]
        public static void KeyValueStoreSynchronize(Action<Error> callback)
        {
            // The storage wrappers forward to KeyValueDataStorageService unchanged, callback
            // included, with no Initialized check.
            Instance.client.KeyValueDataStorageService.Synchronize(callback);
        }

        [Obsolete("KeyValueStoreGetAllKeyValueData is deprecated. Please use instead of \"FASStorage.GetAllKeyValueData\"", false)]
        public static void KeyValueStoreGetAllKeyValueData(Action<List<KeyValue>, Error> callback)
        {
            Instance.client.KeyValueDataStorageService.GetAllKeyValueData(callback);
        }

        [Obsolete("KeyValueStoreGetAllKeyValueData is deprecated. Please use instead of \"FASStorage.GetAllKeyValueData\"", false)]
        public static void KeyValueStoreGetAllKeyValueData(string prefix, Action<List<KeyValue>, Error> callback)
        {
            // Same as the overload above, but also forwards a key prefix.
            Instance.client.KeyValueDataStorageService.GetAllKeyValueData(prefix, callback);
        }

        [Obsolete("KeyValueStoreGetAllKeys is deprecated. Please use instead of \"FASStorage.GetAllKeys\"", false)]
        public static void KeyValueStoreGetAllKeys(Action<List<string>, Error> callback)
        {
            Instance.client.KeyValueDataStorageService.GetAllKeys(callback);
        }

        [Obsolete("KeyValueStoreSetObjectForKey is deprecated. Please use instead of \"FASStorage.SetObjectForKey\"", false)]
        public static void KeyValueStoreSetObjectForKey(System.Object value, string key, Action<List<KeyValue>, Error> callback)
        {
            // The value is typed as System.Object, and the callback receives a list of KeyValue
            // items.
            Instance.client.KeyValueDataStorageService.SetObjectForKey(value, key, callback);
        }

        [Obsolete("KeyValueStoreGetObjectForKey is deprecated. Please use instead of \"FASStorage.GetObjectForKey\"", false)]
        public static void KeyValueStoreGetObjectForKey(string key, Action<System.Object, Error> callback)
        {
            Instance.client.KeyValueDataStorageService.GetObjectForKey(key, callback);
        }


        [Obsolete("KeyValueDataStorageService is deprecated. Please use instead of \"FASStorage.RemoveObjectForKey\"", false)]
        public static void KeyValueStoreRemoveObjectForKey(string key, Action<Error> callback)
        {
            Instance.client.KeyValueDataStorageService.RemoveObjectForKey(key, callback);
        }

        //================================================================================
        // Group & GroupMessage
        //================================================================================

        [Obsolete("CreateGroup is deprecated. Please use instead of \"FASGroup.CreateGroup\"", false)]
        public static void CreateGroup(Action<Models.Group, Error> callback) {
            // The four CreateGroup overloads differ only in whether they pass a name, a user id
            // array, or both.
            Instance.client.GroupService.CreateGroup(callback);
        }

        [Obsolete("CreateGroup is deprecated. Please use instead of \"FASGroup.CreateGroup\"", false)]
        public static void CreateGroup(string name, Action<Models.Group, Error> callback) {
             Instance.client.GroupService.CreateGroup(name, callback);
        }

        [Obsolete("CreateGroup is deprecated. Please use instead of \"FASGroup.CreateGroup\"", false)]
        public static void CreateGroup(string[] userIds, Action<Models.Group, Error> callback) {
            Instance.client.GroupService.CreateGroup(userIds, callback);
        }

        [Obsolete("CreateGroup is deprecated. Please use instead of \"FASGroup.CreateGroup\"", false)]
        public static void CreateGroup(string name, string[] userIds, Action<Models.Group, Error> callback) {
            Instance.client.GroupService.CreateGroup(name, userIds, callback);
        }

        [Obsolete("GetGroupList is deprecated. Please use instead of \"FASGroup.GetGroupList\"", false)]
        public static void GetGroupList(Action<IList<Models.Group>, Error> callback) {
            // The default page here comes from GroupService.DefaultPageNumber, not from this
            // class's DefaultPageNumber. The metadata is dropped before the callback runs.
            Instance.client.GroupService.GetGroupList(GroupService.DefaultPageNumber, (groups, meta, error) => {
                callback(groups, error);
            });
        }

        [Obsolete("GetGroupList is deprecated. Please use instead of \"FASGroup.GetGroupList\"", false)]
        public static void GetGroupList(uint page, Action<IList<Models.Group>, Error> callback) {
            // Forwards the caller's page and, like the overload above, drops the metadata.
            Instance.client.GroupService.GetGroupList(page, (groups, meta, error) => {
                callback(groups, error);
            });
        }

        [Obsolete("GetGroupMessageGroupList is deprecated. Please use instead of \"FASGroup.GetGroupMessageGroupList\"", false)]
        public static void GetGroupMessageGroupList(Action<IList<Models.Group>, Error> callback) {
            // Lists the message groups for the default page of GroupService and discards the
            // metadata.
            Instance.client.GroupService.GetGroupMessageGroupList(GroupService.DefaultPageNumber, (groups, meta, error) => {
                callback(groups, error);
            });
        }

        [Obsolete("GetGroupMessageGroupList is deprecated. Please use instead of \"FASGroup.GetGroupMessageGroupList\"", false)]
        public static void GetGroupMessageGroupList(uint page, Action<IList<Models.Group>, Error> callback) {
            Instance.client.GroupService.GetGroupMessageGroupList(page, (groups, meta, error) => {
                callback(groups, error);
            });
        }

        [Obsolete("EditGroup is deprecated. Please use instead of \"FASGroup.EditGroup\"", false)]
        public static void EditGroup(string groupId, string name, Action<Models.Group, Error> callback) {
            Instance.client.GroupService.EditGroup(groupId, name, callback);
        }

        [Obsolete("DeleteGroup is deprecated. Please use instead of \"FASGroup.DeleteGroup\"", false)]
        public static void DeleteGroup(string groupId, Action<Error> callback) {
            Instance.client.GroupService.DeleteGroup(groupId, callback);
        }

        [Obsolete("Subscribe is deprecated. Please use instead of \"FASGroup.Subscribe\"", false)]
        public static void Subscribe(string groupId, Action<Models.Group, Error> callback) {
            // The group counterpart of the thread Subscribe above, selected when the callback
            // takes a Group.
            Instance.client.GroupService.Subscribe(groupId, callback);
        }

        [Obsolete("Unsubscribe is deprecated. Please use instead of \"FASGroup.Unsubscribe\"", false)]
        public static void Unsubscribe(string groupId, Action<Models.Group, Error> callback) {
            // Returns the updated Group, unlike the thread Unsubscribe, whose callback takes only
            // an Error.
            Instance.client.GroupService.Unsubscribe(groupId, callback);
        }

        [Obsolete("GetGroupMemberList is deprecated. Please use instead of \"FASGroup.GetGroupMemberList\"", false)]
        public static void GetGroupMemberList(string groupId, Action<IList<Member>, Error> callback) {
            // Member lists default to GroupService.DefaultPageNumber, and only the members and the
            // error reach the caller.
            Instance.client.GroupService.GetGroupMemberList(groupId, GroupService.DefaultPageNumber, (members, meta, error) => {
                callback(members, error);
            });
        }

        [Obsolete("GetGroupMemberList is deprecated. Please use instead of \"FASGroup.GetGroupMemberList\"", false)]
        public static void GetGroupMemberList(string groupId, uint page, Action<IList<Member>, Error> callback) {
            Instance.client.GroupService.GetGroupMemberList(groupId, page, (members, meta, error) => {
                callback(members, error);
            });
        }

        [Obsolete("AddMember is deprecated. Please use instead of \"FASGroup.AddMember\"", false)]
        public static void AddMember(string groupId, string userId, Action<Member, Error> callback) {
            Instance.client.GroupService.AddMember(groupId, userId, callback);
        }

        [Obsolete("DeleteMember is deprecated. Please use instead of \"FASGroup.DeleteMember\"", false)]
        public static void DeleteMember(string groupId, string userId, Action<Error> callback) {
            Instance.client.GroupService.DeleteMember(groupId, userId, callback);
        }

        [Obsolete("DeleteMember is deprecated. Please use instead of \"FASGroup.DeleteMember\"", false)]
        public static void CreatePair(string userId, Action<Models.Group, Error> callback) {
            // Takes one user id and returns the resulting Group.
            Instance.client.GroupService.CreatePair(userId, callback);
        }

        [Obsolete("SendGroupMessage is deprecated. Please use instead of \"FASGroup.SendGroupMessage\"", false)]
        public static void SendGroupMessage(string groupId, string text, Action<Models.GroupMessage, Error> callback) {
            Instance.client.GroupService.SendGroupMessage(groupId, text, callback);
        }

        [Obsolete("SendGroupMessage is deprecated. Please use instead of \"FASGroup.SendGroupMessage\"", false)]
        public static void SendGroupMessage(string groupId, UnityEngine.Texture2D clipImage, Action<Models.GroupMessage, Error> callback) {
            // Chosen over the text overload because the second argument is a Texture2D rather than
            // a string.
            Instance.client.GroupService.SendGroupMessage(groupId, clipImage, callback);
        }

        [Obsolete("GetGroupMessageList is deprecated. Please use instead of \"FASGroup.GetGroupMessageList\"", false)]
        public static void GetGroupMessageList(string groupId, Action<IList<Models.GroupMessage>, Error> callback) {
            // Message lists follow the same pattern: default page from GroupService, and the
            // metadata is discarded.
            Instance.client.GroupService.GetGroupMessageList(groupId, GroupService.DefaultPageNumber, (groupMessages, meta, error) => {
                callback(groupMessages, error);
            });
        }

        [Obsolete("GetGroupMessageList is deprecated. Please use instead of \"FASGroup.GetGroupMessageList\"", false)]
        public static void GetGroupMessageList(string groupId, uint page, Action<IList<Models.GroupMessage>, Error> callback) {
            Instance.client.GroupService.GetGroupMessageList(groupId, page, (groupMessages, meta, error) => {
                callback(groupMessages, error);
            });
        }

        [Obsolete("SendGroupMessageInGames is deprecated. Please use instead of \"FASGroup.SendGroupMessageInGames\"", false)]
        public static void SendGroupMessageInGames(string groupId, string text, Action<Models.GroupMessage, Error> callback) {
            // A separate service call from SendGroupMessage, with the same text parameters.
            Instance.client.GroupService.SendGroupMessageInGames(groupId, text, callback);
        }

        //================================================================================
        // Friendship
        //================================================================================

        [Obsolete("GetAccountFriendList is deprecated. Please use instead of \"FASFriendship.GetAccountFriendList\"", false)]
        public static void GetAccountFriendList(Action<IList<Friend>, Error> callback) {
            // The friend list overloads are told apart by callback arity. The three-parameter
            // callbacks keep ListMeta and pass straight through, unlike the paged wrappers above
            // that drop it.
            Instance.client.FriendshipService.GetAccountFriendList(callback);
        }

        [Obsolete("GetAccountFriendList is deprecated. Please use instead of \"FASFriendship.GetAccountFriendList\"", false)]
        public static void GetAccountFriendList(Action<IList<Friend>, ListMeta, Error> callback) {
            Instance.client.FriendshipService.GetAccountFriendList(callback);
        }

        [Obsolete("GetAccountFriendList is deprecated. Please use instead of \"FASFriendship.GetAccountFriendList\"", false)]
        public static void GetAccountFriendList(uint page, Action<IList<Friend>, Error> callback) {
            // Forwards the page and a callback without metadata to the matching service overload.
            Instance.client.FriendshipService.GetAccountFriendList(page, callback);
        }

        [Obsolete("GetAccountFriendList is deprecated. Please use instead of \"FASFriendship.GetAccountFriendList\"", false)]
        public static void GetAccountFriendList(uint page, Action<IList<Friend>, ListMeta, Error> callback) {
            Instance.client.FriendshipService.GetAccountFriendList(page, callback);
        }

        [Obsolete("GetUserFriendList is deprecated. Please use instead of \"FASFriendship.GetUserFriendList\"", false)]
        public static void GetUserFriendList(string userId, Action<IList<Friend>, Error> callback) {
            // The user friend list overloads follow the same split as the account list: the page
            // is optional, and the metadata is kept only for three-parameter callbacks.
            Instance.client.FriendshipService.GetUserFriendList(userId, callback);
        }

        [Obsolete("GetUserFriendList is deprecated. Please use instead of \"FASFriendship.GetUserFriendList\"", false)]
        public static void GetUserFriendList(string userId, uint page, Action<IList<Friend>, Error> callback) {
            Instance.client.FriendshipService.GetUserFriendList(userId, page, callback);
        }

        [Obsolete("GetUserFriendList is deprecated. Please use instead of \"FASFriendship.GetUserFriendList\"", false)]
        public static void GetUserFriendList(string userId, Action<IList<Friend>, ListMeta, Error> callback) {
            Instance.client.FriendshipService.GetUserFriendList(userId, callback);
        }

        [Obsolete("GetUserFriendList is deprecated. Please use instead of \"FASFriendship.GetUserFriendList\"", false)]
        public static void GetUserFriendList(string userId, uint page, Action<IList<Friend>, ListMeta, Error> callback) {
            Instance.client.FriendshipService.GetUserFriendList(userId, page, callback);
        }

        [Obsolete("SendFriendshipRequest is deprecated. Please use instead of \"FASFriendship.SendFriendshipRequest\"", false)]
        public static void SendFriendshipRequest(string userId, Action<FriendshipRequest, Error> callback) {
            // The friendship request wrappers pass the target user id and the callback straight
            // through.
            Instance.client.FriendshipService.SendFriendshipRequest(userId, callback);
        }

        [Obsolete("AcceptFriendshipRequest is deprecated. Please use instead of \"FASFriendship.AcceptFriendshipRequest\"", false)]
        public static void AcceptFriendshipRequest(string userId, Action<FriendshipRequest, Error> callback) {
            Instance.client.FriendshipService.AcceptFriendshipRequest(userId, callback);
        }

        [Obsolete("HideFriendshipRequest is deprecated. Please use instead of \"FASFriendship.HideFriendshipRequest\"", false)]
        public static void HideFriendshipRequest(string userId, Action<FriendshipRequest, Error> callback) {
            Instance.client.FriendshipService.HideFriendshipRequest(userId, callback);
        }

        [Obsolete("GetFriendshipRequestingUsersList is deprecated. Please use instead of \"FASFriendship.GetFriendshipRequestingUsersList\"", false)]
        public static void GetFriendshipRequestingUsersList(string userId, Action<IList<Friend>, Error> callback) {
            // Wraps the callback to drop ListMeta and uses DefaultPageNumber (1) as the page.
            Instance.client.FriendshipService.GetFriendshipRequestingUsersList(userId, DefaultPageNumber, (friends, meta, error) => {
                callback(friends, error);
            });
        }

        [Obsolete("GetFriendshipRequestingUsersList is deprecated. Please use instead of \"FASFriendship.GetFriendshipRequestingUsersList\"", false)]
        public static void GetFriendshipRequestingUsersList(string userId, Action<IList<Friend>, ListMeta, Error> callback) {
            // Passes the metadata callback through directly, again for page 1.
            Instance.client.FriendshipService.GetFriendshipRequestingUsersList(userId, DefaultPageNumber, callback);
        }

        [Obsolete("GetFriendshipRequestingUsersList is deprecated. Please use instead of \"FASFriendship.GetFriendshipRequestingUsersList\"", false)]
        public static void GetFriendshipRequestingUsersList(string userId, uint page, Action<IList<Friend>, Error> callback) {
            Instance.client.FriendshipService.GetFriendshipRequestingUsersList(userId, page, (friends, meta, error) => {
                callback(friends, error);
            });
        }

        [Obsolete("GetFriendshipRequestedUsersList is deprecated. Please use instead of \"FASFriendship.GetFriendshipRequestedUsersList\"", false)]
        public static void GetFriendshipRequestedUsersList(string userId, bool includeHidden, Action<IList<Friend>, Error> callback) {
            // Forwards includeHidden unchanged together with page 1, and drops the metadata.
            Instance.client.FriendshipService.GetFriendshipRequestedUsersList(userId, DefaultPageNumber, includeHidden, (friends, meta, error) => {
                callback(friends, error);
            });
        }

        [Obsolete("GetFriendshipRequestedUsersList is deprecated. Please use instead of \"FASFriendship.GetFriendshipRequestedUsersList\"", false)]
        public static void GetFriendshipRequestedUsersList(string userId, uint page, bool includeHidden, Action<IList<Friend>, Error> callback) {
            Instance.client.FriendshipService.GetFriendshipRequestedUsersList(userId, page, includeHidden, (friends, meta, error) => {
                callback(friends, error);
            });
        }

        [Obsolete("GetFriendshipRequestedUsersList is deprecated. Please use instead of \"FASFriendship.GetFriendshipRequestedUsersList\"", false)]
        public static void GetFriendshipRequestedUsersList(string userId, Action<IList<Friend>, ListMeta, Error> callback) {
            // This overload has no includeHidden parameter and always passes false, so hidden
            // requests are left out.
            Instance.client.FriendshipService.GetFriendshipRequestedUsersList(userId, DefaultPageNumber, false, callback);
        }

        [Obsolete("GetFriendshipRequestedUsersList is deprecated. Please use instead of \"FASFriendship.GetFriendshipRequestedUsersList\"", false)]
        public static void GetFriendshipRequestedUsersList(string userId, uint page, bool includeHidden, Action<IList<Friend>, ListMeta, Error> callback) {
            Instance.client.FriendshipService.GetFriendshipRequestedUsersList(userId, page, includeHidden, callback);
        }

        [Obsolete("GetHiddenFriendshipRequestedUsersList is deprecated. Please use instead of \"FASFriendship.GetHiddenFriendshipRequestedUsersList\"", false)]
        public static void GetHiddenFriendshipRequestedUsersList(Action<IList<Friend>, ListMeta, Error> callback) {
            // Hidden requests default to page 1, and the metadata is kept.
            Instance.client.FriendshipService.GetHiddenFriendshipRequestedUsersList(DefaultPageNumber, callback);
        }

        [Obsolete("GetHiddenFriendshipRequestedUsersList is deprecated. Please use instead of \"FASFriendship.GetHiddenFriendshipRequestedUsersList\"", false)]
        public static void GetHiddenFriendshipRequestedUsersList(uint page, Action<IList<Friend>, ListMeta, Error> callback) {
            Instance.client.FriendshipService.GetHiddenFriendshipRequestedUsersList(page, callback);
        }

        [Obsolete("UnFriend is deprecated. Please use instead of \"FASFriendship.UnFriend\"", false)]
        public static void UnFriend(string userId, Action<Error> callback) {
            // Forwards the user id, and the callback reports only an error.
            Instance.client.FriendshipService.UnFriend(userId, callback);
        }

        //================================================================================
        // MonoBehaviour
        //================================================================================

        void Awake()
        {
            // Keeps the FAS GameObject alive across scene loads, so the client and its login state
            // persist between scenes.
            UnityEngine.Object.DontDestroyOnLoad(this);
            // Both WWWRunner and client receive this component. Both are created here, before
            // Start and before any wrapper can reach them through Instance.
            WWWRunner = new WWWRunner(this);
            client = new Client(this);
        }

        void Start()
        {
            // Provisioning begins here, on the component's first frame, not in Init.
            GetProvisioning ();
        }

        private void GetProvisioning()
        {
            // Requests the host for this app id and environment. The callback either schedules a
            // retry or completes initialization.
            FASUtility.GetProvisioning (Instance.Uuid, Instance.Environment, (host, error) => {
                if (error != null) {
                    // Logged unless LogLevel is None, following the LogLevels ordering. The
                    // LogLevel is read through the instance field.
                    if (instance.LogLevel <= LogLevels.Error) {
                        UnityEngine.Debug.LogError("Error GetProvisioning and Retry");
                    }
                    // Invoke looks the method up by its name string, so renaming GetProvisioning
                    // would silently stop the retries. The number of attempts is not limited.
                    Invoke ("GetProvisioning", GetProvisioningRetryInterval);
                } else {
                    // Host is set before the saved-host comparison and before Initialized, so
                    // anything waiting on Initialized already sees the new host.
                    Host = host;

                    // When the host differs from the one saved last time, the user is logged out
                    // before the new host is saved, so a session from the previous host is not
                    // carried over.
                    if (FASUtility.LoadLatestHost() != host) {
                        FASUser.LogOut ();
                        FASUtility.SaveLatestHost(host);
                    }

                    // The only place that sets this flag, and SignUp waits on it. A failed lookup
                    // leaves it false until a later retry succeeds.
                    Initialized = true;
                }
            });
        }

        void OnDestroy()
        {
            // Shuts down the conference engine when this component is destroyed.
            FASConference.EngineDestroy ();
        }

        void OnApplicationPause(bool paused)
        {
            // Runs only on resume (paused is false) and only when Init allowed relogin. The empty
            // callback means a failed relogin is ignored.
            if (!paused && Instance.reloginOnResume) {
                FASUser.RelogIn((Error e) => {});
            }
        }
    }
}
