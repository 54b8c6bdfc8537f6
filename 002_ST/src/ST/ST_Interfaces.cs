/*
 * Declares shared contracts: selectable UI items and controllers, sound providers that return
 * sound IDs as plain ints, and pooled resources with Pop and Push. Namespace ST adds void event
 * delegates plus async, game-service, purchase and save/load interfaces. Only method shapes are
 * fixed here; no state or call order is enforced. UnityEngine is imported for the Texture2D
 * returned by IUser.GetImage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 選択可能なアイテム
/// </summary>
internal interface ISelectableItem
{
	void UpdateStatus();
	void SetSelected(bool iIs);
}

public interface BRIMEVO_IButtonSound
{
	/// <summary>
	/// Returns int rather than SE, so the type does not restrict the result to a named sound.
	/// </summary>
	int GetPressedSE();
}

public interface BRIMEVO_IController
{
	bool OnButtonPressed(BRIMEVO_ButtonAction iButton);
}

public interface BRIMEVO_IPagingSound
{
	int GetPagingSE();
}

/// <summary>
/// プールされるリソース
/// </summary>
public interface ST_IPooledResource
{
	void Pop();
	void Push();
}

/// <summary>
/// UIの基底
/// </summary>
public interface ST_IUIBase
{
	void OnResolutionAdjustment(float iScaleX);
}

namespace ST
{
	/// <summary>
	/// One name overloaded by type-parameter count, from zero to three parameters; every form
	/// returns void.
	/// </summary>
	public delegate void Event();
	public delegate void Event<T>(T iParam);
	public delegate void Event<T0, T1>(T0 iParam0, T1 iParam1);
	public delegate void Event<T0, T1, T2>(T0 iParam0, T1 iParam1, T2 iParam2);

	/// <summary>
	/// 非同期API
	/// </summary>
	public interface IAsyncAPI
	{
		/// <summary>
		/// Five separate flags; nothing in the interface keeps them mutually exclusive.
		/// </summary>
		bool IsUsing();
		bool IsRunning();
		bool IsDone();
		bool IsError();
		bool IsCancel();
	}

	/// <summary>
	/// ゲームサービス
	/// </summary>
	public interface IGameServices
	{
		bool IsLogin();
		GameServices.IUser GetMyself();
		GameServices.Friends GetFriends();
		bool Login();
		bool Logout();
		bool LoadFriends();
		bool InviteFriends(List<string> iFriendIDs);
		bool ShowLeaderboard(string iLeaderboardID);
		bool ShowAchievements();
		bool ReportScore(string iLeaderboardID, long iScore);
		bool ReportProgress(string iAchievementID, double iProgress);
	}

	public interface IIdentifiable<T_TYPE>
	{
		T_TYPE GetID();
	}

	/// <summary>
	/// 課金
	/// </summary>
	public interface IPurchase
	{
		bool IsInitialize();
		bool RegisterProductBegin();
		bool RegisterProductEnd();
		bool RegisterProduct_Consumable(string iProductID);
		bool RegisterProduct_NonConsumable(string iProductID);
		bool RegisterProduct_Subscription(string iProductID);
		bool IsPurchase();
		bool IsPurchasingProcess();
		bool RequestPurchase(string iProductID);
		bool RestoreTransactions();
	}

	/// <summary>
	/// セーブ / ロード
	/// </summary>
	public interface ISaveLoad
	{
		void Load(ST_GameData iGameData);
		void Save(ST_GameData iGameData);
		void ResetBegin(ST_GameData iGameData);
		void ResetEnd(ST_GameData iGameData);
	}
}

namespace ST.GameServices
{
	public interface IUser
	{
		string GetID();
		string GetName();
		Texture2D GetImage();
	}
}
