/*
 * Collects one play's results in HackProofInt and HackProofFloat holders: score, distance, jump
 * height, spin angle, coins, best trick and material items. It then turns them into totals and
 * writes them to the player and stage records. The expected order is to add or set values during
 * play, then call UpdateScore to work out totals and the high-score flag, then ReflectResult and
 * SaveGamePlayer to apply them. ClearResult resets everything for another play but keeps the old
 * score, and the integer setters clamp to 0..999999999.
 */
using System.Collections.Generic;
using UnityEngine;
using ST;

/// <summary>
/// メインシーンのリザルト.
/// </summary>
public class MainResult
{
	// ゲームの結果関連のフィールド.
	private bool             mIsHighScore   = false;    // ハイスコア更新か.
	/// <summary>
	/// The score to beat in the high-score check; ClearResult leaves it unchanged.
	/// </summary>
	private HackProofInt     mOldScore;                 // 基礎得点.
	private HackProofInt     mTotalScore;               // 合計得点.
	private HackProofInt     mScore;                    // 得点.
	private HackProofFloat   mDistance;                 // 最長飛行距離.
	private HackProofFloat   mTurnAngle;                // 最長空中回転角度.
	private HackProofFloat   mJumpHeight;               // 最高到達高度.
	private HackProofInt     mFloatCoin;                // 飛んでた時の報酬.
	private HackProofInt     mTrickCoin;                // トリックの報酬.
	private HackProofInt     mBonusCoin;                // ボーナスの報酬.
	private HackProofInt     mTotalCoin;                // 合計報酬.
	private AirTrick         mBestTrick     = null;     // 報酬が一番高かったエアトリック情報.
	private int              mHighScore     = 0;        // 旧ハイスコア.
	private Dictionary<MaterialItemType, HackProofInt>	mMaterialItems = null;	// マテリアルアイテム.

	/// <summary>
	/// リザルトのコンストラクタ.
	/// </summary>
	/// <param name="iOldScore">スコア.</param>
	public MainResult( int iOldScore )
	{
		this.mIsHighScore		= false;
		this.mOldScore			= new HackProofInt( iOldScore );
		this.mTotalScore		= new HackProofInt( 0 );
		this.mScore				= new HackProofInt( 0 );
		this.mDistance			= new HackProofFloat( 0.0f );
		this.mTurnAngle			= new HackProofFloat( 0.0f );
		this.mJumpHeight		= new HackProofFloat( 0.0f );
		this.mFloatCoin			= new HackProofInt( 0 );
		this.mTrickCoin			= new HackProofInt( 0 );
		this.mBonusCoin			= new HackProofInt( 0 );
		this.mTotalCoin			= new HackProofInt( 0 );
		this.mMaterialItems		= new Dictionary<MaterialItemType, HackProofInt>();
	}

	/// <summary>
	/// ハイスコアかどうか.
	/// </summary>
	/// <returns></returns>
	public bool IsHighScore()
	{
		return ( this.mIsHighScore );
	}

	/// <summary>
	/// 合計点数を取得.
	/// </summary>
	/// <returns></returns>
	public int GetTotalScore()
	{
		return ( this.mTotalScore != null ) ? ( int )this.mTotalScore : 0;
	}

	/// <summary>
	/// 得点を取得.
	/// </summary>
	/// <returns>得点.</returns>
	public int GetScore()
	{
		return ( this.mScore != null ) ? ( int )this.mScore : 0;
	}

	/// <summary>
	/// 得点をセット.
	/// </summary>
	/// <param name="iScore">得点.</param>
	public void SetScore( int iScore )
	{
		this.mScore.Set( Mathf.Clamp( iScore, 0, 999999999 ) );
	}

	/// <summary>
	/// 得点を加算.
	/// </summary>
	/// <param name="iScore">得点.</param>
	public void AddScore( int iScore )
	{
		// Additions go through SetScore, so results are clamped: a score of 10 plus −25 stores 0.
		this.SetScore( this.GetScore() + iScore );
	}

	/// <summary>
	/// 距離をセット.
	/// </summary>
	/// <param name="iDistance">距離.</param>
	public void SetDistance( float iDistance )
	{
		// Distance is clamped to 0..1e7, while turn angle and jump height below are stored as
		// given.
		this.mDistance.Set( Mathf.Clamp( iDistance, 0.0f, 1e+07f ) );
	}

	/// <summary>
	/// 距離を加算.
	/// </summary>
	/// <param name="iDistance">距離.</param>
	public void AddDistance( float iDistance )
	{
		this.SetDistance( this.GetDistance() + iDistance );
	}

	/// <summary>
	/// 距離をゲット.
	/// </summary>
	/// <returns>距離.</returns>
	public float GetDistance()
	{
		return ( this.mDistance != null ) ? ( float )this.mDistance : 0.0f;
	}

	/// <summary>
	/// 空中回転角度をセット.
	/// </summary>
	/// <param name="iAngle">空中回転角度.</param>
	public void SetTurnAngle( float iAngle )
	{
		this.mTurnAngle.Set( iAngle );
	}

	/// <summary>
	/// 空中回転角度を取得.
	/// </summary>
	/// <returns>空中回転角度.</returns>
	public float GetTurnAngle()
	{
		return ( this.mTurnAngle != null ) ? ( float )this.mTurnAngle : 0.0f;
	}

	/// <summary>
	/// ジャンプの高さをセット.
	/// </summary>
	/// <param name="iHeight">ジャンプの高さ.</param>
	public void SetJumpHeight( float iHeight )
	{
		this.mJumpHeight.Set( iHeight );
	}

	/// <summary>
	/// ジャンプの高さをゲット.
	/// </summary>
	/// <returns>ジャンプの高さ.</returns>
	public float GetJumpHeight()
	{
		return ( this.mJumpHeight != null ) ? ( float )this.mJumpHeight : 0.0f;
	}

	/// <summary>
	/// 空中の報酬を設定.
	/// </summary>
	/// <param name="iCoin">報酬.</param>
	public void SetFloatCoin( int iCoin )
	{
		this.mFloatCoin.Set( Mathf.Clamp( iCoin, 0, 999999999 ) );
	}

	/// <summary>
	/// 空中の報酬を取得.
	/// </summary>
	/// <returns></returns>
	public int GetFloatCoin()
	{
		return ( this.mFloatCoin != null ) ? ( int )this.mFloatCoin : 0;
	}

	/// <summary>
	/// 空中の報酬を加算.
	/// </summary>
	/// <param name="iCoin">報酬.</param>
	public void AddFloatCoin( int iCoin )
	{
		this.SetFloatCoin( this.GetFloatCoin() + iCoin );
	}

	/// <summary>
	/// トリックの報酬を設定.
	/// </summary>
	/// <param name="iCoin">報酬.</param>
	public void SetTrickCoin( int iCoin )
	{
		this.mTrickCoin.Set( Mathf.Clamp( iCoin, 0, 999999999 ) );
	}

	/// <summary>
	/// トリックの報酬を取得.
	/// </summary>
	/// <returns></returns>
	public int GetTrickCoin()
	{
		return ( this.mTrickCoin != null ) ? ( int )this.mTrickCoin : 0;
	}

	/// <summary>
	/// トリックの報酬を加算.
	/// </summary>
	/// <param name="iCoin">報酬.</param>
	public void AddTrickCoin( int iCoin )
	{
		this.SetTrickCoin( this.GetTrickCoin() + iCoin );
	}

	/// <summary>
	/// ボーナスの報酬を取得.
	/// </summary>
	/// <returns></returns>
	public int GetBonusCoin()
	{
		return ( this.mBonusCoin != null ) ? ( int )this.mBonusCoin : 0;
	}

	/// <summary>
	/// 合計の報酬を取得.
	/// </summary>
	/// <returns></returns>
	public int GetTotalCoin()
	{
		return ( this.mTotalCoin != null ) ? ( int )this.mTotalCoin : 0;
	}

	/// <summary>
	/// 一番報酬の高い、エアトリック情報を取得.
	/// </summary>
	/// <returns></returns>
	public AirTrick GetBestTrick()
	{
		return ( this.mBestTrick );
	}

	/// <summary>
	/// 入手したマテリアルアイテムを取得.
	/// </summary>
	/// <returns></returns>
	public Dictionary<MaterialItemType, HackProofInt> GetMaterialItems()
	{
		return ( this.mMaterialItems );
	}

	/// <summary>
	/// マテリアルアイテムを追加.
	/// </summary>
	/// <param name="iType">タイプ.</param>
	/// <param name="iCount">数.</param>
	public void AddMaterialItem( MaterialItemType iType, int iCount )
	{
		if ( this.mMaterialItems.ContainsKey( iType ) == false ) {
			this.mMaterialItems.Add( iType, new HackProofInt( iCount ) );
		} else {
			int aCount = ( int )this.mMaterialItems[ iType ];
			// An existing entry is updated in place; a new type starts at the given count.
			this.mMaterialItems[ iType ].Set( aCount + iCount );
		}
	}

	/// <summary>
	/// 入手したマテリアルの数を取得.
	/// </summary>
	/// <param name="iType">タイプ.</param>
	/// <returns></returns>
	public int GetMaterialItem( MaterialItemType iType )
	{
		if ( this.mMaterialItems.ContainsKey( iType ) == false ) {
			return ( 0 );
		}
		return ( ( int )this.mMaterialItems[ iType ] );
	}

	/// <summary>
	/// 報酬が一番大きいエアトリックをセット.
	/// </summary>
	/// <param name="iTrick">エアトリック.</param>
	public void SetBestTrick( AirTrick iTrick )
	{
		if ( iTrick == null ) {
			return;
		}
		// The lower TrickRank wins. A null trick is ignored, and an equal rank keeps the earlier
		// trick.
		if ( ( this.mBestTrick == null ) || ( iTrick.TrickRank < this.mBestTrick.TrickRank ) ) {
			this.mBestTrick = iTrick;
		}
	}
	
	/// <summary>
	/// 結果のクリア.
	/// </summary>
	public void ClearResult()
	{
		this.mIsHighScore = false;

		if ( this.mTotalScore != null ) {
			this.mTotalScore.Set( 0 );
		}
		if ( this.mScore != null ) {
			this.mScore.Set( 0 );
		}
		if ( this.mDistance != null ) {
			this.mDistance.Set( 0.0f );
		}
		if ( this.mTurnAngle != null ) {
			this.mTurnAngle.Set( 0.0f );
		}
		if ( this.mJumpHeight != null ) {
			this.mJumpHeight.Set( 0.0f );
		}
		if ( this.mFloatCoin != null ) {
			this.mFloatCoin.Set( 0 );
		}
		if ( this.mTrickCoin != null ) {
			this.mTrickCoin.Set( 0 );
		}
		if ( this.mBonusCoin != null ) {
			this.mBonusCoin.Set( 0 );
		}
		if ( this.mTotalCoin != null ) {
			this.mTotalCoin.Set( 0 );
		}
		this.mBestTrick = null;

		// A new dictionary is made, so a dictionary previously returned by GetMaterialItems keeps
		// the old counts.
		this.mMaterialItems = new Dictionary<MaterialItemType, HackProofInt>();
	}

	/// <summary>
	/// 結果を反映.
	/// </summary>
	public void ReflectResult()
	{
		// ハイスコアだったら、保存したい。
		if ( this.mIsHighScore == true ) {
			// mIsHighScore is set only by UpdateScore, so UpdateScore must run first or nothing is
			// saved here.
			Stage.Difficulty	aDifficult = ST_Singleton<Stages>.GetInstance().GetCurrentStageDifficulty();
			if ( aDifficult != null ) {
				aDifficult.SetHighScore( ( int )this.mTotalScore );
			}
		}

		// データ更新処理
		GamePlayer	aGamePlayer = ST_Singleton<GamePlayer>.GetInstance();
		if ( aGamePlayer != null ) {
			// 報酬を加える.
			aGamePlayer.AddCoin( ( int )this.mTotalCoin );
			// 飛距離.
			if ( ( float )this.mDistance > aGamePlayer.GetLongDistance() ) {
				aGamePlayer.SetLongDistance( ( float )this.mDistance );
			}
			// 最高到達高度.
			if ( ( float )this.mJumpHeight > aGamePlayer.GetGreatestHeight() ) {
				aGamePlayer.SetGreatestHeight( ( float )this.mJumpHeight );
			}
			// 獲得カオコイン.
			if ( ( int )this.mTotalCoin > aGamePlayer.GetEarnCoinsInOnePlay() ) {
				aGamePlayer.SetEarnCoinsInOnePlay( ( int )this.mTotalCoin );
			}
			// ハイスコア
			if ( ( int )this.mTotalScore > aGamePlayer.GetHighScore() ) {
				aGamePlayer.SetHighScore( ( int )this.mTotalScore );
			}
		}
	}

	/// <summary>
	/// スコアを更新.
	/// </summary>
	public void UpdateScore()
	{
		// 選択されているステージ情報.
		Stages	aStages = ST_Singleton<Stages>.GetInstance();
		Stage	aStage = aStages.GetCurrentStage();
		// The difficulty is used below without a null check, so a current stage difficulty must
		// exist.
		Stage.Difficulty	aStageDifficult = aStages.GetCurrentStageDifficulty();

		// 値を取得する.
		float		aDistance = ( float )this.mDistance;
		float		aJumpHeight = ( float )this.mJumpHeight;
		float		aTurnAngle = ( float )this.mTurnAngle;
		int			aScore = ( int )this.mScore;
		int			aTrickCoin = ( int )this.mTrickCoin;
		// スコアを計算.
		int			aNewScore = aScore;
		// Total score is score plus whole distance plus jump height times 100, capped at each
		// step. For example, score 500, distance 1234.7 and height 3.5 give 500 + 1234 + 350 =
		// 2084.
		aNewScore = Mathf.Min( aNewScore + ( int )( aDistance * 1.0f ), 999999999 );			// 距離.
		aNewScore = Mathf.Min( aNewScore + ( int )( aJumpHeight * 100.0f ), 999999999 );	// 空中の高さ.
		// コインを計算.
		int			aBonusCoin = aTrickCoin;
		// Bonus coins are trick coins plus jump height × 10 × BonusRate plus turn angle ×
		// BonusRate. For example, trick 20, height 3.5, angle 360 and rate 2 give 20 + 70 + 720 =
		// 810.
		aBonusCoin = Mathf.Min( aBonusCoin + ( int )( aJumpHeight * 10.0f * aStageDifficult.BonusRate ), 999999999 );	// 空中の高さ.
		aBonusCoin = Mathf.Min( aBonusCoin + ( int )( aTurnAngle * 1.0f * aStageDifficult.BonusRate ), 999999999 );	// 空中回転角度.
		this.mBonusCoin.Set( aBonusCoin );
		// Total coins add the in-air coins to that bonus, capped at 999999999.
		this.mTotalCoin.Set( Mathf.Min( ( int )this.mFloatCoin + aBonusCoin, 999999999 ) );

		// 合計得点.
		this.mTotalScore.Set( aNewScore );

		// ハイスコア.
		this.mIsHighScore = ( aStage != null ) && ( aNewScore > ( int )this.mOldScore );
	}

	/// <summary>
	/// プレイヤー情報の保存.
	/// </summary>
	public void SaveGamePlayer()
	{
		// チュートリアル中は加算しない
		if ( ST_Singleton<TutorialManager>.GetInstance().IsFinish( TutorialPhase.CUSTOM ) == false ) {
			// Until the CUSTOM tutorial phase is finished, nothing is added or saved.
			return;
		}

		// 獲得したコインを加算.
		GamePlayer	aGamePlayer = ST_Singleton<GamePlayer>.GetInstance();
		// This adds to the accumulated coin count, which is separate from the AddCoin call in
		// ReflectResult.
		aGamePlayer.AddAccumulatedCoin( ( int )this.mTotalCoin );
		// 獲得したマテリアルアイテムを加算.
		foreach ( MaterialItemType aType in this.mMaterialItems.Keys ) {
			int aCount = ( int )this.mMaterialItems[ aType ];
			aGamePlayer.AddMaterialItem( aType, aCount );
		}

		// 保存.
		ST_Singleton<ST_GameData>.GetInstance().Save();
	}
}
