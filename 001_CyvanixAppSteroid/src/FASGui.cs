/*
 * Opens the scene named CyvanixGUI and hands it settings through public static fields, which keep
 * their values across Unity scene loads. Each Show method writes mode, and sometimes SelectedMode
 * and the matchmaking or conference fields, before calling Application.LoadLevel. Fields a call
 * does not touch keep whatever an earlier call left. The return scene falls back to the scene
 * loaded at the time of the call when no name is given.
 */
using UnityEngine;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// 専用GUIのラッパー
	/// </summary>
	public class FASGui
	{
		/// <summary>
		/// 表示する機能の列挙体
		/// </summary>
		public enum Mode
		{
			/// <summary>
			/// Each feature takes one bit so modes can be OR-ed, e.g. Forum | GroupMessage = 1 + 8
			/// = 9.
			/// </summary>
			Forum = 1 << 0,
			Leaderboards = 1 << 1,
			MyProfile = 1 << 2,
			GroupMessage = 1 << 3,
			MatchMaking = 1 << 4,
			GroupConference = 1 << 5,
			/// <summary>
			/// uint.MaxValue &gt;&gt; 16 is 0xFFFF, 65535, setting bits 0 to 15 and so covering all
			/// six features above.
			/// </summary>
			All = (int)(uint.MaxValue >> 16),
		}

		public static int GuiDepthBase = -100;		// GUIの表示順のベース: UIを作成する際は、この値より前になるように調整してください。

		public static string ReturnSceneName;				/// mode_Allモードの場合の戻り先シーン名
		public static Mode SelectedMode;					/// mode_Allモードの場合に選択されるアイコン
		public static Mode mode = Mode.All;					/// 表示するメニュー

		// マッチメイキング関係
		public static uint? MatchMakingMinNumberOfPlaysers;	/// マッチメイキング機能の引数
		/// <summary>
		/// Written only by ShowMatchMakingGui, nulls included, and never cleared by other Show
		/// methods.
		/// </summary>
		public static uint? MatchMakingMaxNumberOfPlaysers;	/// マッチメイキング機能の引数
		public static string[] MatchMakingInviteUsers;		/// マッチメイキング機能の引数
		public static string MatchMakingInvitationMessage;	/// マッチメイキング機能の引数
		public static string MatchMakingSegment;			/// マッチメイキング機能の引数

		// 音声会議室関係
		public static GroupConference GuestGroupConference;	/// 招待された会議室
		/// <summary>
		/// ShowCurrentGroupConferenceGui leaves these two fields alone, so it sees whatever the
		/// last guest call stored.
		/// </summary>
		public static Group GuestGroup;						/// 招待された会議室のグループ

		// リーダーボード関係
		public static string LeaderboardName;				/// リーダーボード表示時に表示するタイトル
		/// <summary>
		/// Set only through SetLeaderboardId; no Show method touches it.
		/// </summary>
		public static string LeaderboardId;					/// リーダーボード表示時に表示するリーダーボードのid

		/// <summary>
		/// 任意のGUI機能を表示する
		/// </summary>
		public static void ShowGUI(Mode guiMode, string returnSceneName)
		{
			mode = guiMode;
			if (string.IsNullOrEmpty(returnSceneName)) {
				// Null or empty falls back to the scene active at this call.
				ReturnSceneName = Application.loadedLevelName;
			} else {
				ReturnSceneName = returnSceneName;
			}
			// Every field is set before this load starts.
			Application.LoadLevel("CyvanixGUI");
		}

		/// <summary>
		/// 全てのGUI機能を表示する
		/// </summary>
		public static void ShowGUI(Mode guiMode)
		{
			mode = guiMode;
			ReturnSceneName = Application.loadedLevelName;
			Application.LoadLevel("CyvanixGUI");
		}

		/// <summary>
		/// 全てのGUI機能を表示して、指定した機能を初めに選択する
		/// </summary>
		public static void ShowGUI(Mode guiMode, Mode selectedMode)
		{
			mode = guiMode;
			SelectedMode = selectedMode;
			ReturnSceneName = Application.loadedLevelName;
			Application.LoadLevel("CyvanixGUI");
		}

		/// <summary>
		/// 戻り先シーンを指定して、全てのGUI機能を表示して、指定した機能を初めに選択する
		/// </summary>
		public static void ShowGUI(Mode guiMode, string returnSceneName, Mode selectedMode)
		{
			mode = guiMode;
			SelectedMode = selectedMode;
			if (string.IsNullOrEmpty(returnSceneName)) {
				ReturnSceneName = Application.loadedLevelName;
			} else {
				ReturnSceneName = returnSceneName;
			}
			Application.LoadLevel("CyvanixGUI");
		}

		/// <summary>
		/// マッチメイキング機能を表示する. 
		/// </summary>
		public static void ShowMatchMakingGui(
				uint? minNumberOfPlaysers,
				uint? maxNumberOfPlaysers,
				string[] inviteUsers,
				string invitationMessage,
				string segment
		)
		{
			// string.Empty makes the callee fall back to the currently loaded scene as the return
			// target.
			ShowMatchMakingGui(minNumberOfPlaysers, maxNumberOfPlaysers, inviteUsers, invitationMessage,
					segment, string.Empty);
		}

		/// <summary>
		/// マッチメイキング機能を表示する
		/// </summary>
		public static void ShowMatchMakingGui(
				uint? minNumberOfPlaysers,
				uint? maxNumberOfPlaysers,
				string[] inviteUsers,
				string invitationMessage,
				string segment,
				string returnSceneName
		)
		{
			mode = Mode.MatchMaking;
			SelectedMode = Mode.MatchMaking;
			MatchMakingMinNumberOfPlaysers = minNumberOfPlaysers;
			MatchMakingMaxNumberOfPlaysers = maxNumberOfPlaysers;
			// The array reference is stored as is, so later changes to the caller's array show
			// through this field.
			MatchMakingInviteUsers = inviteUsers;
			MatchMakingInvitationMessage = invitationMessage;
			MatchMakingSegment = segment;
			if (string.IsNullOrEmpty(returnSceneName)) {
				ReturnSceneName = Application.loadedLevelName;
			} else {
				ReturnSceneName = returnSceneName;
			}
			Application.LoadLevel("CyvanixGUI");
		}

		/// <summary>
		/// ゲスト用音声会議室GUIを表示する
		/// </summary>
		public static void ShowGuestGroupConferenceGui(GroupConference groupConference, Group group)
		{
			mode = Mode.GroupConference;
			GuestGroupConference = groupConference;
			GuestGroup = group;
			// Unlike most Show methods, an existing non-empty ReturnSceneName is kept. If an
			// earlier call left it as "Title" and nothing cleared it, it stays "Title".
			if (string.IsNullOrEmpty(ReturnSceneName)) {
				ReturnSceneName = Application.loadedLevelName;
			}
			Application.LoadLevel("CyvanixGUI");
		}

		/// <summary>
		/// 参加中の音声会議室GUIを表示する
		/// </summary>
		public static void ShowCurrentGroupConferenceGui()
		{
			mode = Mode.GroupConference;
			if (string.IsNullOrEmpty(ReturnSceneName)) {
				ReturnSceneName = Application.loadedLevelName;
			}
			Application.LoadLevel("CyvanixGUI");
		}

		/// <summary>
		/// ランキング表示GUIに表示するリーダーボードIdを設定します。
		/// </summary>
		public static void SetLeaderboardId(string leaderboardId)
		{
			LeaderboardId = leaderboardId;
		}
	}
}
