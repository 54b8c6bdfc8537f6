/*
 * Wraps the native voicechat library for group voice conferences and ties it to the server-side
 * group conference service. StartConference (host) and JoinConference (guest) follow the same
 * order: Init pushes the settings and registers static callbacks, EngineCreate starts the engine,
 * and several coroutines are started on the client's MonoBehaviour. The native callbacks only
 * store values and set flags in static fields. The coroutines poll those flags once per frame and
 * turn them into the public OnConferenceStateChanged, OnCallStateChanged and OnError events, or
 * into server calls. Conference-state observation ends when the engine reports Destroyed, and a
 * host then also deletes the conference on the server.
 */
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Util;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AOT;

namespace Cyvanix.AppSteroid
{
    /// <summary>
    /// Voice chat methods.
    /// </summary>
    public class FASConference
    {

        /// <summary>
        /// Each registered callback delegate is kept in a static field so the managed delegate
        /// stays reachable, and is not garbage-collected, while native code holds a pointer to it.
        /// </summary>
        private static VCResultListener resultListnerDelegate;
        private static VCLogListener logListnerDelegate;
        private static VCCyvanixStartConferenceListener startConferenceListenerDelegate;
        private static VCConferenceStateListener conferenceStateListenerDelegate;
        private static VCCallStateListener callStateListenerDelegate;
        private static VCErrorListener errorListenerDelegate;

        private static readonly string SipDomain = "voice.example";

        public static readonly string SipHost= "https://" + SipDomain;

        /// <summary>
        /// The two STUN servers are in host:port form and are passed to the engine in Init together
        /// with SipPort.
        /// </summary>
        private static readonly string STUN_SERVER_ONE = "stun.l.google.com:19302";
        private static readonly string STUN_SERVER_TWO = "stun1.l.google.com:19302";

        private static readonly int SipPort = 5060;

        /// <summary>
        /// Collects every log string the engine passes to ConferenceStateListener; it is emptied at
        /// the start of each JoinConference or StartConference.
        /// </summary>
        private static string conferenceStateLog = string.Empty;

        /// <summary>
        /// Voice chat parameter.
        /// </summary>
        public enum Profile
        {
            /// <summary>
            /// Init passes these as raw integers (0 or 2) to VCInternalUpdateSettings.
            /// </summary>
            VC_PROFILE_LOW_BANDWIDTH = 0,
            VC_PROFILE_HIGH_BANDWIDTH = 2,
        };

        /// <summary>
        /// Call states.
        /// </summary>
        public enum CallStates
        {
            /// <summary>
            /// CallStateListener casts the native callState integer straight to this enum.
            /// </summary>
            Idle = 0,
            Progressing = 1,
            Connected = 2,
            Calling = 3,
            Ending = 4
        };

        /// <summary>
        /// Conference states.
        /// </summary>
        public enum ConferenceStates
        {
            /// <summary>
            /// None is assigned locally before each join or start; the integer the engine reports
            /// is cast straight to this enum.
            /// </summary>
            None = -1,
            Destroyed = 0,
            Created = 1
        };

        /// <summary>
        /// Conference roles.
        /// </summary>
        public enum ConferenceRole
        {
            /// <summary>
            /// Cast from VCGetConferenceRole; IsConnected treats None as not connected.
            /// </summary>
            None = 0,
            Host = 1,
            Guest = 2,
            HostOrGuest = 3,
        };

        /// <summary>
        /// Incoming voice chat behavior.
        /// </summary>
        public enum IncomingVoiceChatBehavior
        {
            /// <summary>
            /// Ask.
            /// </summary>
            Ask = 0, //default
        /// <summary>
        /// Auto accept.
        /// </summary>
        AutoAccept = 1,

            /// <summary>
            /// Do nothing.
            /// </summary>
            DoNothing = 2
        };

        /// <summary>
        /// Voice chat error codes.
        /// </summary>
        private enum VCError
        {
            /// <summary>
            /// ErrorListener builds the error message by naming the matching member, so 13 gives
            /// "TIMEOUT"; a code not listed here, such as 42, gives "42".
            /// </summary>
            UNKNOWN = -1,
            SUCCESS = 0,
            COULD_NOT_CREATE = 1,
            ALREADY_EXISTS = 2,
            DOES_NOT_EXIST = 3,
            TOO_MANY = 4,
            NOT_ENOUGH = 5,
            INVALID_STATE = 6,
            INVALID_ROLE = 7,
            INVALID_PARAMETER = 8,
            ENGINE_ERROR = 9,
            NOT_IMPLEMENTED = 10,
            OUT_OF_MEMORY = 11,
            BUSY = 12,
            TIMEOUT = 13,
        
        }

        // C Define
        #region C Define

        /// <summary>
        /// Set listener for CallStateResult.
        /// </summary>
        /// <param name="listener"></param>
        [DllImport("voicechat")]
        private static extern void VCEngineSetResultListener(VCResultListener listener);

        /// <summary>
        /// Set listener for VC Log.
        /// </summary>
        /// <param name="listener"></param>
        [DllImport("voicechat")]
        private static extern void VCEngineSetLogListener(VCLogListener listener);

        /// <summary>
        /// Set log level.
        /// - Log levels:<br>
        /// 5: Debug<br>
        /// 4: Information<br>
        /// 3: Notice<br>
        /// 2: Warning<br>
        /// 1: Error<br>
        /// 0: Fatal<br>
        /// INT_MAX: None
        /// </summary>
        /// <param name="logLevel"></param>
        [DllImport("voicechat")]
        private static extern void VCEngineSetLogLevel(int logLevel);

        /// <summary>
        /// Set listener for VC GroupConferenceState.
        /// </summary>
        /// <param name="listener"></param>
        [DllImport("voicechat")]
        private static extern void VCEngineSetConferenceStateListener(VCConferenceStateListener listener);

        /// <summary>
        /// Pushes the session settings into the engine: user, group, the access token as the
        /// password argument, SIP domain, both STUN servers, port and profile. Init treats any
        /// non-zero return as failure.
        /// </summary>
        [DllImport("voicechat")]
        private static extern int VCInternalUpdateSettings(string user_id, string groupId, string password, string sip_domain, string stun_server_one, string stun_server_two, int sip_port, int profile);

        /// <summary>
        /// Set listener for StartGroupConference.
        /// </summary>
        /// <param name="listener"></param>
        [DllImport("voicechat")]
        private static extern void VCEngineSetCyvanixStartConferenceListener(VCCyvanixStartConferenceListener listener);

        /// <summary>
        /// Create VC Engine.
        /// </summary>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCEngineCreate();

        /// <summary>
        /// Destroy VC Engine.
        /// </summary>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCEngineDestroy();

        /// <summary>
        /// Set listener for CallState.
        /// </summary>
        /// <param name="listener"></param>
        [DllImport("voicechat")]
        private static extern void VCEngineSetCallStateListener(VCCallStateListener listener);

        /// <summary>
        /// Set listener for Error.
        /// </summary>
        /// <param name="listener"></param>
        [DllImport("voicechat")]
        private static extern void VCEngineSetErrorListener(VCErrorListener listener);



        /// <summary>
        /// Create VC Conference.
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCHostCreateConference(string groupId, IntPtr userData);

        /// <summary>
        /// Add participant.
        /// </summary>
        /// <param name="guestId"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCHostAddGuest(string guestId, IntPtr userData);

        /// <summary>
        /// Join Conference.
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="hostId"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCGuestJoinConference(string groupId, string hostId, IntPtr userData);

        /// <summary>
        /// Leave conference.
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCConferenceLeave(IntPtr userData);

        /// <summary>
        /// Mute.
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCConferenceMute(IntPtr userData);

        /// <summary>
        /// Unmute.
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCConferenceUnmute(IntPtr userData);

        /// <summary>
        /// Set microphone volume and speaker volume.
        /// </summary>
        /// <param name="volumeMicrophone"></param>
        /// <param name="volumeSpeaker"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCConferenceSetVolume(float volumeMicrophone, float volumeSpeaker, IntPtr userData);

        /// <summary>
        /// Sends the result of the server-side conference creation back to the engine: 0 for
        /// success, 1 for failure.
        /// </summary>
        [DllImport("voicechat")]
        private static extern void VCInternalCyvanixStartConferenceResult(int code);

        /// <summary>
        /// Get VC Role.
        /// </summary>
        /// <returns></returns>
        [DllImport("voicechat")]
        private static extern int VCGetConferenceRole();

        /// <summary>
        /// Native conference start time; GetConferenceStartTimestamp returns it unchanged.
        /// </summary>
        [DllImport("voicechat")]
        private static extern ulong VCGetConferenceStartTimestamp();

        #endregion

        /// <summary>
        /// Set by a successful EngineCreate and cleared by EngineDestroy, so a later
        /// EngineCreate creates the engine again.
        /// </summary>
        private static bool engineCreated = false;

        /// <summary>
        /// Group of the current conference. Set by JoinConference or StartConference, used by the
        /// host's DeleteConference call, and cleared when the engine reports Destroyed.
        /// </summary>
        private static string groupId = string.Empty;

        /// <summary>
        /// Latest state cast by ConferenceStateListener; conferenceStateChanged tells
        /// ObserveConferenceStateChange that a new value is waiting.
        /// </summary>
        private static ConferenceStates conferenceState = ConferenceStates.None;
        private static bool conferenceStateChanged = false;

        /// <summary>
        /// CallStateListener sets this and ObserveCallStateChange resets it, both under the
        /// stateChangedParticipants lock.
        /// </summary>
        private static bool callStateChanged = false;

        private static CallStates currentCallState;

        /// <summary>
        /// ResultListner sets this when a Leave result succeeds. WaitForLeaveConference waits for
        /// it, then stops call-state observation and resets it.
        /// </summary>
        private static bool leaved = false;

        /// <summary>
        /// Create VC Engine.
        /// </summary>
        /// <returns>On Success = true / On Failure = false</returns>
        public static bool EngineCreate()
        {
            // Once creation has succeeded, repeated calls do nothing and return true, so
            // JoinConference and StartConference never create a second engine.
            if (engineCreated)
            {
                return true;
            }

            // Only 0 counts as success. On failure the flag stays false, so the next call tries
            // again.
            int result = VCEngineCreate();
            if (result == 0)
            {
                engineCreated = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Destroy VC Engine.
        /// </summary>
        public static void EngineDestroy()
        {
            // The guard keeps the native destroy from running when no engine exists, or twice in a
            // row.
            if (engineCreated)
            {
                VCEngineDestroy();
                engineCreated = false;
            }
        }

        /// <summary>
        /// Clear conference state log
        /// </summary>
        public static void ClearConferenceStateLog()
        {
            conferenceStateLog = string.Empty;
        }

        /// <summary>
        /// Init reads this when it pushes settings, so a change only affects the next join or
        /// start.
        /// </summary>
        public static Profile profile = Profile.VC_PROFILE_HIGH_BANDWIDTH;

        /// <summary>
        /// Read only through GetIncomingVoiceChatBehavior.
        /// </summary>
        private static IncomingVoiceChatBehavior incomingVoiceChatBehavior = IncomingVoiceChatBehavior.Ask;

        /// <summary>
        /// Check if connected to voicechat conference.
        /// </summary>
        /// <returns>Connected = true / Not Connected = false</returns>
        public static bool IsConnected()
        {
            // iOS OR Android //
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            {
                // Outside iOS and Android this returns false without calling into the native
                // library.
                return false;
            }

            // Check Role //
            if (VCGetConferenceRole() == (int)ConferenceRole.None)
            {
                // A role of None from the engine counts as not connected; Host, Guest or
                // HostOrGuest count as connected.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Join conference.
        /// </summary>
        /// <param name="groupConference"></param>
        /// <param name="callback"></param>
        public static void JoinConference(GroupConference groupConference, Action<Error> callback)
        {
            // The guest connects to the conference owner: hostId is the UserId stored on the
            // GroupConference.
            string userId = FAS.CurrentUser.Id;
            groupId = groupConference.GroupId;
            string hostId = groupConference.UserId;

            // Drops the log from any previous conference so conferenceStateLog holds only entries
            // for this one.
            ClearConferenceStateLog();

            // Settings and listeners are pushed before the engine is created. Either failure
            // reports an error and starts no coroutine.
            if (!Init(userId, groupId))
            {
                callback.Invoke(new Error(Error.ErrorCode.InitializingGroupConferenceFailed));
                return;
            }

            if (!EngineCreate())
            {
                callback.Invoke(new Error(Error.ErrorCode.CreatingVoiceChatEngineFailed));
                return;
            }
            // Null here only means that the settings and the engine are ready. The join is
            // requested afterwards, and its outcome reaches callers through the state and error
            // events.
            callback.Invoke(null);

            // 101 is UserDataId.JoinConference and comes back as userData in ResultListner, which
            // does nothing for it.
            VCGuestJoinConference(groupId, hostId, new IntPtr(101));

            leaved = false;
            // Each coroutine runs on the client's MonoBehaviour and polls a static flag once per
            // frame.
            FAS.Instance.Client.GetMono().StartCoroutine(WaitForLeaveConference());

            // Setting None drops the state left from a previous conference before the engine
            // reports a new one.
            conferenceState = ConferenceStates.None;
            // ObserveConferenceStateChange stops itself on Destroyed. observeCallStateChange is
            // cleared by WaitForLeaveConference after a successful leave.
            observeConferenceStateChange = true;
            FAS.Instance.Client.GetMono().StartCoroutine(ObserveConferenceStateChange());

            observeCallStateChange = true;
            FAS.Instance.Client.GetMono().StartCoroutine(ObserveCallStateChange());

            observerVoicheChatError = true;
            FAS.Instance.Client.GetMono().StartCoroutine(ObserveVoicheChatError());

        }

        private static System.Action<int, string> startConferenceCallback;
        private static MonoBehaviour mono;

        /// <summary>
        /// Exit conference.
        /// </summary>
        /// <returns></returns>
        public static bool Leave()
        {
            // 102 marks this request as UserDataId.Leave. A non-zero return fails at once, while a
            // failed result that later arrives in ResultListner issues Leave again until a success
            // sets leaved.
            int result = VCConferenceLeave(new IntPtr(102));

            if (result != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mute.
        /// </summary>
        /// <returns></returns>
        public static bool Mute()
        {
            // 103 is UserDataId.Mute. Only the immediate return is checked, because ResultListner
            // ignores this id.
            int result = VCConferenceMute(new IntPtr(103));

            if (result != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unmute.
        /// </summary>
        /// <returns></returns>
        public static bool Unmute()
        {
            // 104 is UserDataId.Unmute. As with Mute, only the immediate return decides the
            // result.
            int result = VCConferenceUnmute(new IntPtr(104));

            if (result != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set volume
        /// </summary>
        /// <returns></returns>
        public static bool Volume(float volumeMicrophone, float volumeSpeaker)
        {
            // Both volumes are clamped to 0..1 before the native call, so 1.5 becomes 1.0 and -0.2
            // becomes 0.0. 107 is UserDataId.Volume.
            int result = VCConferenceSetVolume(Mathf.Clamp(volumeMicrophone, 0.0f, 1.0f), Mathf.Clamp(volumeSpeaker, 0.0f, 1.0f), new IntPtr(107));

            if (result != 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// StartConferenceListener sets this when the engine asks to start;
        /// WaitForStartConferenceResult waits on it before calling the server.
        /// </summary>
        private static bool hostStartConferenceDone = false;
        /// <summary>
        /// Start conference as host and add the group members as guests.
        /// </summary>
        /// <param name="groupId"></param>
        public static void StartConference(string groupId, Action<Error> startConferenceCallback, Action<Error> createConferenceCallback)
        {
            string userId = FAS.CurrentUser.Id;

            ClearConferenceStateLog();

            // An Init failure ends here, before the engine or any coroutine is started.
            if (!Init(userId, groupId))
            {
                startConferenceCallback.Invoke(new Error(Error.ErrorCode.InitializingGroupConferenceFailed));
                createConferenceCallback.Invoke(null);
                return;
            }

            FASConference.groupId = groupId;

            if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose)
            {
                Debug.Log("================ HostCreateConference ===================");
            }

            if (!EngineCreate())
            {
                startConferenceCallback.Invoke(new Error(Error.ErrorCode.CreatingVoiceChatEngineFailed));
                createConferenceCallback.Invoke(new Error(Error.ErrorCode.CreatingVoiceChatEngineFailed));
                return;
            }

            // Both done flags are reset and their waiting coroutines started before
            // VCHostCreateConference, so a callback that arrives during the request finds the flag
            // cleared and its waiter running.
            hostStartConferenceDone = false;
            FAS.Instance.Client.GetMono().StartCoroutine(WaitForStartConferenceResult(groupId, startConferenceCallback));

            hostCreateConferenceDone = false;
            FAS.Instance.Client.GetMono().StartCoroutine(WaitForCreateConferenceResult(groupId, createConferenceCallback));

            leaved = false;
            FAS.Instance.Client.GetMono().StartCoroutine(WaitForLeaveConference());

            // 100 is UserDataId.CreateConference. ResultListner stores the result under this id
            // and releases WaitForCreateConferenceResult.
            VCHostCreateConference(groupId, new IntPtr(100));

            conferenceState = ConferenceStates.None;
            observeConferenceStateChange = true;
            FAS.Instance.Client.GetMono().StartCoroutine(ObserveConferenceStateChange());

            observeCallStateChange = true;
            FAS.Instance.Client.GetMono().StartCoroutine(ObserveCallStateChange());

            observerVoicheChatError = true;
            FAS.Instance.Client.GetMono().StartCoroutine(ObserveVoicheChatError());
        }

        private static IEnumerator WaitForStartConferenceResult(string groupId, Action<Error> callback)
        {
            // Polls once per frame until StartConferenceListener sets the flag; there is no
            // timeout.
            while (!hostStartConferenceDone)
            {
                yield return 1;
            }

            // The server-side conference is created only after the engine has asked for it. Its
            // outcome goes back to the engine (0 or 1) before the caller's callback runs.
            FAS.Instance.Client.GroupConferenceService.CreateConference(groupId, (groupConference, error) =>
            {
                if(error != null) {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                    {
                        Debug.LogError("CreateConference : " + error.ToString());
                    }
                    InternalCyvanixStartConferenceResult(1);
                    callback.Invoke(error);
                } else {
                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose)
                    {
                        Debug.Log("CreateConference : Success");
                    }
                    InternalCyvanixStartConferenceResult(0);
                    callback.Invoke(null);
                }
                
            });
        }

        private static bool hostCreateConferenceDone = false;
        /// <summary>
        /// ResultListner fills the code and message for id 100 before it sets
        /// hostCreateConferenceDone, so the waiter reads both together.
        /// </summary>
        private static int hostCreateConferenceResultCode = 0;
        private static string hostCreateConferenceResultMessage = string.Empty;
        private static IEnumerator WaitForCreateConferenceResult(string groupId, Action<Error> callback)
        {
            while (!hostCreateConferenceDone)
            {
                yield return 1;
            }

            // A non-zero native result reaches the caller as an Error with the engine's code and
            // message, and no guests are invited.
            if (hostCreateConferenceResultCode != 0)
            {
                callback.Invoke(new Error(hostCreateConferenceResultCode, hostCreateConferenceResultMessage));
                yield break;
            }

            // On success, every group member except the current user is invited with id 105
            // (AddGuest). The callback gets null after the loop, whatever AddGuest returns.
            FASGroup.GetGroupMemberList(groupId, (members, error) =>
            {
                if(error == null) {
                    foreach( Member m in members) {
                        if (m.Id == FAS.CurrentUser.Id) continue;
                        VCHostAddGuest(m.Id, new IntPtr(105));
                    }
                    callback.Invoke(null);
                } else {
                    callback.Invoke(error);
                }
            });
        }

        private static bool observeCallStateChange = false;
        /// <summary>
        /// Queue of call-state reports that CallStateListener fills and ObserveCallStateChange
        /// drains; both sides hold its lock.
        /// </summary>
        private static List<GroupConferenceParticipantState> stateChangedParticipants = new List<GroupConferenceParticipantState>();

        private static IEnumerator WaitForLeaveConference()
        {
            while (!leaved)
            {
                yield return 1;
            }

            // Here a successful leave only ends the call-state observer. Resetting leaved lets the
            // next conference wait again.
            observeCallStateChange = false;
            leaved = false;
        }

        private static IEnumerator ObserveCallStateChange()
        {
            while (observeCallStateChange)
            {
                if (callStateChanged)
                {
                    List<GroupConferenceParticipantState> pending = null;
                    // States are copied and cleared under the lock, then raised outside it, so
                    // handlers never hold the lock. With no subscriber the queue is kept but the
                    // flag is reset, so those states are raised with the next change once a
                    // handler is attached.
                    lock (stateChangedParticipants)
                    {
                        if (OnCallStateChanged != null)
                        {
                            pending = new List<GroupConferenceParticipantState>(stateChangedParticipants);
                            stateChangedParticipants.Clear();
                        }
                        callStateChanged = false;
                    }
                    if (pending != null)
                    {
                        foreach (GroupConferenceParticipantState state in pending)
                        {
                            OnCallStateChanged(state.groupId, state.userId, state.callStete);
                        }
                    }
                }
                yield return 1;
            }
        }

        private static bool observerVoicheChatError = false;
        /// <summary>
        /// Raises OnError once per flagged native error with the Error stored by ErrorListener; if
        /// several errors arrive within one frame, only the last one is raised.
        /// </summary>
        private static IEnumerator ObserveVoicheChatError()
        {
            while (observerVoicheChatError)
            {
                if (errorExists)
                {
                    if (OnError != null)
                    {
                        OnError(currentError);
                    }
                    errorExists = false;
                }
                yield return 1;
            }
        }

        private static bool observeConferenceStateChange = false;

        private static IEnumerator ObserveConferenceStateChange()
        {
            while (observeConferenceStateChange)
            {
                if (conferenceStateChanged)
                {
                    // The flag is cleared before the event is raised, so a report that arrives
                    // after this point is picked up on a later frame.
                    conferenceStateChanged = false;

                    if (OnConferenceStateChanged != null)
                    {
                        OnConferenceStateChanged(conferenceState);
                    }

                    // Destroyed ends this observer. A host also deletes the server conference,
                    // where a failure is only logged, and groupId is then cleared.
                    if (conferenceState == ConferenceStates.Destroyed)
                    {
                        if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose)
                        {
                            Debug.Log("conferenceState == ConferenceStates.Destroyed");
                        }

                        // myRole comes from the last Created report, so only a client that was
                        // host at that time deletes the server conference.
                        if (myRole == ConferenceRole.Host)
                        {
                            if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose)
                            {
                                Debug.Log("Host DeleteConference");
                            }
                            FAS.Instance.Client.GroupConferenceService.DeleteConference(groupId, (error) =>
                            {
                                if (error != null)
                                {
                                    if (FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                                    {
                                        Debug.LogError(error.ToString());
                                    }
                                }
                            });
                        }
                        // DeleteConference already received groupId as an argument, so clearing it
                        // here does not change the delete request.
                        groupId = string.Empty;
                        yield break;
                    }

                    if (conferenceState == ConferenceStates.Created)
                    {
                        // The role is refreshed from the engine on each Created report and used
                        // when Destroyed arrives.
                        myRole = GetConferenceRole();
                    }
                }
                yield return 1;
            }
        }

        private static ConferenceRole myRole = ConferenceRole.None;

        public delegate void CallStateChangeDelegate(string groupId, string partnerId, CallStates callState);
        public static event System.Action<ConferenceStates> OnConferenceStateChanged;
        public static event CallStateChangeDelegate OnCallStateChanged;
        public static event System.Action<Error> OnError;

        /// <summary>
        /// MonoPInvokeCallback marks this static method so AOT builds can create a native entry
        /// point for it.
        /// </summary>
        [MonoPInvokeCallback(typeof(VCResultListener))]
        private static void ResultListner(int resultCode, string resultMessage, IntPtr userData)
        {
            // userData carries the id sent with the original request (100 to 107), which tells
            // which UserDataId call this result belongs to. Only CreateConference and Leave
            // results are acted on.
            int p = userData.ToInt32();
            UserDataId userDataId = (UserDataId)p;

            if (userDataId == UserDataId.CreateConference)
            {
                hostCreateConferenceResultCode = resultCode;
                hostCreateConferenceResultMessage = resultMessage;
                hostCreateConferenceDone = true;
            }
            else if (userDataId == UserDataId.Leave)
            {
                if (resultCode != 0)
                {
                    // A failed leave issues a new Leave request, whose result comes back here
                    // again.
                    Leave();
                }
                else
                {
                    leaved = true;
                }
            }
        }

        [MonoPInvokeCallback(typeof(VCCyvanixStartConferenceListener))]
        private static int StartConferenceListener(string groupId)
        {
            // Returning 0 here tells the engine to proceed; the real service result is sent later
            // through InternalCyvanixStartConferenceResult.
            hostStartConferenceDone = true;

            return 0;
        }

        [MonoPInvokeCallback(typeof(VCConferenceStateListener))]
        private static void ConferenceStateListener(int conferenceState, int conferenceRole, string log)
        {
            // conferenceRole is not stored here; the role is read later through GetConferenceRole
            // when Created is seen.
            FASConference.conferenceState = (ConferenceStates)conferenceState;
            conferenceStateLog += log;
            conferenceStateChanged = true;
        }

        [MonoPInvokeCallback (typeof (VCCallStateListener))]
        private static void CallStateListener(string groupId, string partnerId, int callState)
        {
            // Each report becomes its own queued entry, so several changes between frames are all
            // delivered in order.
            GroupConferenceParticipantState state = new GroupConferenceParticipantState();
            state.groupId = groupId;
            state.userId = partnerId;
            state.callStete = (CallStates)callState;
            lock (stateChangedParticipants)
            {
                stateChangedParticipants.Add(state);

                callStateChanged = true;
            }
        }

        private static bool errorExists = false;
        private static Error currentError = null;
        [MonoPInvokeCallback (typeof (VCErrorListener))]
        private static void ErrorListener(int errorCode, string errorMessage)
        {
            // Only the code is kept: the engine's message string is replaced by the VCError member
            // name.
            errorExists = true;
            currentError = new Error(errorCode, ((VCError) errorCode).ToString());
        }

        private static void InternalCyvanixStartConferenceResult(int code)
        {
            VCInternalCyvanixStartConferenceResult(code);
        }

        private static bool Init(string userId, string groupId)
        {
            // In the Windows or macOS editor, Init reports success without touching the native
            // library or registering listeners.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                return true;
            }

            // Only Verbose, Warning, Error and None change the engine logging; any other level keeps
            // the engine default.
            if (FAS.Instance.LogLevel == FAS.LogLevels.Verbose)
            {
                // Native levels used here: 5 Debug, 2 Warning, 1 Error. None removes the native
                // log listener instead of setting a level.
                VCEngineSetLogLevel(5);
            }
            else if (FAS.Instance.LogLevel == FAS.LogLevels.Warning)
            {
                VCEngineSetLogLevel(2);
            }
            else if (FAS.Instance.LogLevel == FAS.LogLevels.Error)
            {
                VCEngineSetLogLevel(1);
            }
            else if (FAS.Instance.LogLevel == FAS.LogLevels.None)
            {
                VCEngineSetLogListener(null);
            }

            // The client's access token is passed as the password, together with the group id of
            // the join or start.
            int result = VCInternalUpdateSettings(userId, groupId, FAS.Instance.Client.AccessToken.Token, SipDomain, STUN_SERVER_ONE, STUN_SERVER_TWO, SipPort, (int)profile);
            if (result != 0)
            {
                // OnError is raised only inside this log-level check, so at a higher log level the
                // failure shows only as the false return.
                if (FAS.Instance.LogLevel <= FAS.LogLevels.Error)
                {
                    Debug.LogError("VCInternalUpdateSettings Error");

                    if(OnError != null) {
                        OnError(new Error (-1, "VCInternalUpdateSettings Error"));
                    }
                }
                return false;
            }

            // Listeners are registered only after the settings succeed. Each delegate is stored in
            // its static field first so it stays alive while the engine holds it, and each Init
            // replaces the previous delegates.
            resultListnerDelegate = new VCResultListener(ResultListner);
            VCEngineSetResultListener(resultListnerDelegate);
            startConferenceListenerDelegate = new VCCyvanixStartConferenceListener(StartConferenceListener);
            VCEngineSetCyvanixStartConferenceListener(startConferenceListenerDelegate);
            conferenceStateListenerDelegate = new VCConferenceStateListener(ConferenceStateListener);
            VCEngineSetConferenceStateListener(conferenceStateListenerDelegate);
            callStateListenerDelegate = new VCCallStateListener(CallStateListener);
            VCEngineSetCallStateListener(callStateListenerDelegate);
            errorListenerDelegate = new VCErrorListener(ErrorListener);
            VCEngineSetErrorListener(errorListenerDelegate);

            return true;
        }

        /// <summary>
        /// Passes straight through to the group conference service with the caller's callback;
        /// GetCurrentConference below does the same.
        /// </summary>
        public static void GetGroupConferenceParticipants(string groupId, Action<IList<GroupConferenceParticipant>, ListMeta, Error> callback)
        {
            FAS.Instance.Client.GroupConferenceService.GetGroupConferenceParticipants(groupId, callback);
        }

        public static void GetCurrentConference(string groupId, Action<GroupConference, Error> callback)
        {
            FAS.Instance.Client.GroupConferenceService.GetCurrentConference(groupId, callback);
        }

        public static IncomingVoiceChatBehavior GetIncomingVoiceChatBehavior()
        {
            return incomingVoiceChatBehavior;
        }

        public static ConferenceRole GetConferenceRole()
        {
            // Cast directly from the engine's integer, using the values listed in ConferenceRole.
            return (ConferenceRole)VCGetConferenceRole();
        }

        public static string GetGroupId()
        {
            return groupId;
        }

        public static ulong GetConferenceStartTimestamp() {
            return VCGetConferenceStartTimestamp();
        }

        /// <summary>
        /// User data id for the voice chat callback.
        /// </summary>
        private enum UserDataId
        {
            /// <summary>
            /// Create conference.
            /// </summary>
            CreateConference = 100,

            /// <summary>
            /// Join Conference.
            /// </summary>
            JoinConference = 101,

            /// <summary>
            /// Leave.
            /// </summary>
            Leave = 102,

            /// <summary>
            /// Mute.
            /// </summary>
            Mute = 103,

            /// <summary>
            /// Unmute.
            /// </summary>
            Unmute = 104,

            /// <summary>
            /// Add guest.
            /// </summary>
            AddGuest = 105,

            /// <summary>
            /// Remove guest.
            /// </summary>
            RemoveGuest = 106,

            /// <summary>
            /// These ids are sent as the userData pointer value with each native request and
            /// decoded again in ResultListner.
            /// </summary>
            Volume = 107
        }

        /// <summary>
        /// Signatures of the native callbacks; each matching static method carries
        /// MonoPInvokeCallback with its delegate type.
        /// </summary>
        private delegate void VCResultListener(int resultCode, string resultMessage, IntPtr userData);
        private delegate void VCLogListener(int logLevel, string logMessage);
        private delegate int VCCyvanixStartConferenceListener(string groupId);
        private delegate void VCConferenceStateListener(int conferenceState, int conferenceRole, string log);
        private delegate void VCCallStateListener(string groupId, string partnerId, int callState);
        private delegate void VCErrorListener(int errorCode, string errorMessage);
    }

}
