/*
 * Keeps a rolling window of five Wave objects around a shared wave distance: two behind, the
 * current one and two ahead. When the distance drifts more than 10 from the current wave, the
 * farthest wave is recycled to the opposite end, and coins and obstructs are seeded each time a
 * wave is set up. SetUp must run after Awake, which caches the transform, and before UpdateWaves,
 * because UpdateWaves dereferences every window slot. While playing, Update advances a
 * speed-scaled clock. That clock positions the tube-ride line and feeds GetSecondsLimit.
 * GetLineTime maps an x position to a line time for riders.
 */
using UnityEngine;

/// <summary>
/// ウェーブの制御です。
/// </summary>
public class WaveController : MonoBehaviour {
	// ========================================
	// const&static
	/// <summary>
	/// 開始時間[sec]です。
	/// </summary>
	public const float START_DELAY = 4.0f;
	/// <summary>
	/// 制限時間[s]です。
	/// </summary>
	public const float SECONDS_LIMIT = 5.0f;
	/// <summary>
	/// 障害物のリソース名フォーマットです。
	/// </summary>
	public const string OBSTRUCT_RESOURCE_FORMAT = "Obstructs/Obstruct_{0:000}";

	// ========================================
	// export
	/// <summary>
	/// ウェーブリソースです。
	/// </summary>
	public Transform WaveResource;
	/// <summary>
	/// コイン生成パターンです。
	/// </summary>
	public Transform[] CoinPatterns;
	/// <summary>
	/// シェーダーの制御が有効かどうかを取得します。
	/// </summary>
	public bool IsShaderControl;
	/// <summary>
	/// シェーダーリストです。
	/// </summary>
	public Shader[] Shaders;

	// ========================================
	// members
	/// <summary>
	/// トランスフォームです。
	/// </summary>
	private Transform mTransform;
	/// <summary>
	/// 高さです。
	/// </summary>
	private float mHeight;
	/// <summary>
	/// 速さです。
	/// </summary>
	private float mSpeed;
	/// <summary>
	/// プレイ中かどうかです。
	/// </summary>
	private bool mIsPlaying;
	/// <summary>
	/// コインが有効かどうかです。
	/// </summary>
	private bool mIsCoin;
	/// <summary>
	/// 障害物が有効かどうかです。
	/// </summary>
	private bool mIsObstruct;
	/// <summary>
	/// 素材アイテムが有効かどうかです。
	/// </summary>
	private bool mIsMaterialItem;
	/// <summary>
	/// 速さ変化の情報リストです。
	/// </summary>
	private Stage.WaveSpeed[] mSpeeds;
	/// <summary>
	/// 速さのインデックスです。
	/// </summary>
	private int mSpeedIndex;
	/// <summary>
	/// 速さの時間[s]です。
	/// </summary>
	private float mSpeedSeconds;
	/// <summary>
	/// 経過時間[s]です。
	/// </summary>
	private float mSeconds;
	/// <summary>
	/// 制限付き経過時間[s]です。
	/// </summary>
	private float mSecondsLimit;
	/// <summary>
	/// 現在のウェーブです。
	/// </summary>
	private Wave mCurrent;
	/// <summary>
	/// 前々のウェーブです。
	/// </summary>
	private Wave mPrevPrev;
	/// <summary>
	/// 前のウェーブです。
	/// </summary>
	private Wave mPrevious;
	/// <summary>
	/// 次のウェーブです。
	/// </summary>
	private Wave mNext;
	/// <summary>
	/// 次々のウェーブです。
	/// </summary>
	private Wave mNextNext;
	/// <summary>
	/// チューブ走行の軌跡です。
	/// </summary>
	private Transform mTubeRideLine;
	/// <summary>
	/// ウェーブ距離です。
	/// </summary>
	private float mDistance;
	/// <summary>
	/// 次のコイン生成箇所のウェーブです。
	/// </summary>
	private int mNextCoinWave;
	/// <summary>
	/// 障害物情報です。
	/// </summary>
	private Stage.Obstruct[] mObstructs;
	/// <summary>
	/// 障害物の配置間隔[m]最小値です。
	/// </summary>
	private float mObstructSpanMin;
	/// <summary>
	/// 障害物の配置間隔[m]最大値です。
	/// </summary>
	private float mObstructSpanMax;
	/// <summary>
	/// 障害物のウェーブ距離です。
	/// </summary>
	private float mObstructDistance;
	/// <summary>
	/// コイン配置の間隔[ウェーブ]最小値です。
	/// </summary>
	private int mCoinSpanMin;
	/// <summary>
	/// コイン配置の間隔[ウェーブ]最大値です。
	/// </summary>
	private int mCoinSpanMax;

	// ========================================
	// function
	/// <summary>
	/// セットアップします。
	/// </summary>
	/// <param name="iStageDifficulty">ステージの難易度情報です。</param>
	public void SetUp( Stage.Difficulty iStageDifficulty )
	{
		mHeight = iStageDifficulty.WaveHeight;
		mSpeeds = iStageDifficulty.WaveSpeeds;
		mSpeedIndex = 0;
		// mSpeeds must hold at least one entry, because entry 0 supplies the starting speed.
		mSpeed = mSpeeds[mSpeedIndex].Speed;
		mIsPlaying = false;
		mIsCoin = true;
		mIsObstruct = true;
		mIsMaterialItem = true;
		// The clock starts earlier for faster waves: at speed 1.0 it starts at 2.0, and at speed
		// 0.5 it starts at 3.0.
		mSeconds = WaveController.START_DELAY - 2.0f * mSpeed;
		mPrevPrev = null;
		mPrevious = null;
		mCurrent = null;
		mNext = null;
		mNextNext = null;
		mDistance = 0.0f;

		// The minimum span is clamped to at least 1, and the maximum is raised to the minimum if
		// it is lower. Random.Range on ints excludes its upper bound, hence the +1: with min 2 and
		// max 4, the first coin wave is 2, 3 or 4.
		mCoinSpanMin = Mathf.Max( iStageDifficulty.CoinSpanMin, 1 );
		mCoinSpanMax = Mathf.Max( iStageDifficulty.CoinSpanMax, mCoinSpanMin );
		// The first coin wave is counted from index 0, so a value up to 2 can land on one of the
		// five waves created below.
		mNextCoinWave = Random.Range( mCoinSpanMin, mCoinSpanMax + 1 );

		mObstructs = iStageDifficulty.Obstructs;
		mObstructSpanMin = iStageDifficulty.ObstructSpanMin;
		mObstructSpanMax = iStageDifficulty.ObstructSpanMax;
		// Obstructs start at distance 40, and SetUpWave keeps placing them while this cursor is
		// below a wave's distance plus 10.
		mObstructDistance = 40.0f;

		// Only y and z are scaled by the wave height; x stays at 1.
		mTransform.localScale = new Vector3( 1.0f, mHeight, mHeight );

		// The waves are created in ascending index order, so SetUpWave sees indices -2 to 2 in
		// sequence for its exact-match coin check and its forward-only obstruct cursor.
		this.mPrevPrev = this.CreateWave( -2 );
		this.mPrevious = this.CreateWave( -1 );
		this.mCurrent = this.CreateWave( 0 );
		this.mNext = this.CreateWave( 1 );
		this.mNextNext = this.CreateWave( 2 );

		// チューブ走行の軌跡の作成
		Transform _Resource = ST.Resources.Get<Transform>( "Objects/TubeRideLine" );
		// The tube-ride line is parented to this controller and keeps the resource's local
		// position and scale.
		this.mTubeRideLine = ST.Unity.Instantiate<Transform>( _Resource, this.mTransform,
				_Resource.localPosition, Quaternion.identity );
		this.mTubeRideLine.localScale = _Resource.localScale;
		_Resource = null;

		// The initial UpdateWaves places the tube-ride line for the starting clock and updates all
		// five new waves.
		this.UpdateWaves();
	}
	/// <summary>
	/// 高さを取得します。
	/// </summary>
	/// <returns>高さです。</returns>
	public float GetHeight() { return mHeight; }
	/// <summary>
	/// 速さを取得します。
	/// </summary>
	/// <returns>速さです。</returns>
	public float GetSpeed() { return mSpeed; }
	/// <summary>
	/// プレイ中かどうかを設定します。
	/// </summary>
	/// <param name="iIs">プレイ中かどうかです。</param>
	public void SetPlaying( bool iIs ) { mIsPlaying = iIs; }
	/// <summary>
	/// プレイ中かどうかを取得します。
	/// </summary>
	/// <returns>プレイ中かどうかです。</returns>
	public bool IsPlaying() { return mIsPlaying; }
	/// <summary>
	/// コインを有効にするか設定します。
	/// </summary>
	/// <param name="iIs">コインを有効にするかどうかです。</param>
	public void SetCoin( bool iIs ) { mIsCoin = iIs; }
	/// <summary>
	/// コインが有効かどうかを取得します。
	/// </summary>
	/// <returns>コインが有効かどうかです。</returns>
	public bool IsCoin() { return mIsCoin; }
	/// <summary>
	/// 障害物を設定します。
	/// </summary>
	/// <param name="iIs">障害物を有効にするかどうかです。</param>
	public void SetObstruct( bool iIs ) { mIsObstruct = iIs; }
	/// <summary>
	/// 障害物が有効かどうかを取得します。
	/// </summary>
	/// <returns>障害物が有効かどうかです。</returns>
	public bool IsObstruct() { return mIsObstruct; }
	/// <summary>
	/// 素材アイテムを設定します。
	/// </summary>
	/// <param name="iIs">素材アイテムを有効にするかどうかです。</param>
	public void SetMaterialItem( bool iIs ) { mIsMaterialItem = iIs; }
	/// <summary>
	/// 素材アイテムが有効かどうかを取得します。
	/// </summary>
	/// <returns>素材アイテムが有効かどうかです。</returns>
	public bool IsMaterialItem() { return mIsMaterialItem; }
	/// <summary>
	/// 経過時間[sec]を取得します。
	/// </summary>
	/// <returns>経過時間[sec]です。</returns>
	public float GetSeconds() { return mSeconds; }
	/// <summary>
	/// 制限付き経過時間[sec]を取得します。
	/// </summary>
	/// <returns>制限付き経過時間[sec]です。</returns>
	public float GetSecondsLimit() { return mSecondsLimit; }
	/// <summary>
	/// 現在のウェーブを取得します。
	/// </summary>
	/// <returns>現在のウェーブです。</returns>
	public Wave GetCurrent() { return mCurrent; }
	/// <summary>
	/// 前々回のウェーブを取得します。
	/// </summary>
	/// <returns>前々回のウェーブです。</returns>
	public Wave GetPrevPrev() { return mPrevPrev; }
	/// <summary>
	/// 前回のウェーブを取得します。
	/// </summary>
	/// <returns>前回のウェーブです。</returns>
	public Wave GetPrevious() { return mPrevious; }
	/// <summary>
	/// 次回のウェーブを取得します。
	/// </summary>
	/// <returns>次回のウェーブです。</returns>
	public Wave GetNext() { return mNext; }
	/// <summary>
	/// 次々回のウェーブを取得します。
	/// </summary>
	/// <returns>次々回のウェーブです。</returns>
	public Wave GetNextNext() { return mNextNext; }
	/// <summary>
	/// ウェーブの距離を設定します。
	/// </summary>
	/// <param name="iDistance">ウェーブの距離です。</param>
	public void SetDistance( float iDistance ) { mDistance = iDistance; }
	/// <summary>
	/// ウェーブの距離を取得します。
	/// </summary>
	/// <returns>ウェーブの距離です。</returns>
	public float GetDistance() { return mDistance; }
	/// <summary>
	/// ウェーブラインを作成します。
	/// </summary>
	/// <returns>ウェーブラインです。</returns>
	public WaveLine CreateLine() { return this.CreateLine( string.Empty ); }
	/// <summary>
	/// ウェーブラインを作成します。
	/// </summary>
	/// <param name="iSuffix">接尾辞です。</param>
	/// <returns>ウェーブラインです。</returns>
	public WaveLine CreateLine( string iSuffix )
	{
		Transform _Resource = ST.Resources.Get<Transform>( "Objects/WaveLine" );

		// The line sits 3 units back along local z.
		Vector3 _Position = Vector3.forward * -3.0f;
		Transform _Instance = ST.Unity.Instantiate<Transform>( _Resource, this.mTransform,
				_Position, Quaternion.identity );
		_Instance.name = "WaveLine_" + iSuffix;
		_Instance.localScale = _Resource.localScale;

		WaveLine _WaveLine = _Instance.GetComponent<WaveLine>();
		// A null wave leaves the line without forward or back links; its time is set later through
		// SetTime.
		_WaveLine.SetUp( null, 0 );

		_Resource = null;
		return _WaveLine;
	}
	/// <summary>
	/// X座標を基準にライン上の時間を取得します。
	/// </summary>
	/// <param name="iPosition">座標です。</param>
	/// <returns>ライン上の時間です。</returns>
	public float GetLineTime( Vector3 iPosition )
	{
		// The current wave is searched first, then its neighbours outward, so the first matching
		// segment found comes from the nearest wave.
		Wave[] _Waves = new Wave[]{
				this.mCurrent, this.mNext, this.mPrevious, this.mNextNext, this.mPrevPrev
		};

		for( int _Loop = 0; _Loop < _Waves.Length; ++_Loop ) {
			Wave _Wave = _Waves[_Loop];
			if( _Wave == null ) {
				continue;
			}

			Vector3 _Center = _Wave.GetTransform().position;
			// Waves whose centre is more than 12 units away in x are skipped.
			if( Mathf.Abs( _Center.x - iPosition.x ) > 12.0f ) {
				continue;
			}

			WaveLine _First = _Wave.GetLine( 0 );
			WaveLine _Second = _First.GetForward();
			while( _Second != null ) {
				Vector3 _PositionFirst = _First.GetTransform().position;
				Vector3 _PositionSecond = _Second.GetTransform().position;

				if( _PositionFirst.x <= iPosition.x
						&&  _PositionSecond.x > iPosition.x ) {
					float _Lerp = ( iPosition.x - _PositionFirst.x )
							/ ( _PositionSecond.x - _PositionFirst.x );
					float _TimeFirst = _First.GetTime();
					float _TimeSecond = _Second.GetTime();
					return _TimeFirst + ( _TimeSecond - _TimeFirst ) * _Lerp;
				}

				_First = _Second;
				_Second = _First.GetForward();
			}
		}

		// When no segment in any wave brackets x, 20.0 is returned.
		return 20.0f;
	}
	/// <summary>
	/// ウェーブラインのレンダリングを設定します。
	/// </summary>
	/// <param name="iIs"><c>true</c> レンダリングします。
	/// <c>false</c> レンダリングしません。</param>
	public void SetLineRender( bool iIs )
	{
		// Only direct children of the controller are visited, and only those that carry a WaveLine
		// component.
		foreach( Transform _Child in this.mTransform ) {
			WaveLine _WaveLine = _Child.GetComponent<WaveLine>();
			if( _WaveLine != null ) {
				_WaveLine.SetRender( iIs );
			}
		}
	}
	/// <summary>
	/// ウェーブを更新します。
	/// </summary>
	public void UpdateWaves()
	{
		// The window moves at most one slot per call. For example, with the current wave at
		// distance 0, mDistance -11 shifts the window left; a jump of over 20 needs several calls.
		float _CurrentDistance = this.mCurrent.GetDistance();
		if( this.mDistance - _CurrentDistance < -10.0f ) {
			// ウェーブを左にシフト
			Wave _NextNext = this.mNextNext;
			this.mNextNext = this.mNext;
			this.mNext = this.mCurrent;
			this.mCurrent = this.mPrevious;
			this.mPrevious = this.mPrevPrev;

			// SetUpWave runs before mPrevPrev is reassigned, so the recycled wave takes the old
			// far-left index minus one.
			this.SetUpWave( _NextNext, this.mPrevPrev.GetIndex() - 1 );

			this.mPrevPrev = _NextNext;
		} else if( this.mDistance - _CurrentDistance > 10.0f ) {
			// ウェーブを右にシフト
			Wave _PrevPrev = this.mPrevPrev;
			this.mPrevPrev = this.mPrevious;
			this.mPrevious = this.mCurrent;
			this.mCurrent = this.mNext;
			this.mNext = this.mNextNext;

			// This mirrors the left shift: the recycled far-left wave takes the old far-right
			// index plus one.
			this.SetUpWave( _PrevPrev, this.mNextNext.GetIndex() + 1 );

			this.mNextNext = _PrevPrev;
		}

		// チューブ走行の軌跡の時間を更新
		if( this.mTubeRideLine != null ) {
			Vector3 _Position = this.mTubeRideLine.localPosition;
			// The x position moves 10 units per clock second relative to clock 7. Clock 7 gives
			// -distance, and clock 8 gives 10 - distance.
			_Position.x = ( this.mSeconds - 7.0f ) / 0.2f * 2.0f - this.mDistance;
			this.mTubeRideLine.localPosition = _Position;
		}

		// ウェーブを更新
		Wave[] _Waves = new Wave[]{
				this.mCurrent, this.mNext, this.mPrevious, this.mNextNext, this.mPrevPrev
		};
		for( int _Loop = 0; _Loop < _Waves.Length; ++_Loop ) {
			if( _Waves[_Loop] != null ) {
				if( this.IsShaderControl ) {
					// Shaders are picked by array position: current 0, next 1, previous 2,
					// next-next 3, prev-prev 4. Shaders therefore needs five entries when
					// IsShaderControl is set.
					_Waves[_Loop].SetShader( Shaders[_Loop] );
				}
				_Waves[_Loop].UpdateWave();
			}
		}
	}
	/// <summary>
	/// ウェーブを作成します。
	/// </summary>
	/// <param name="iIndex">ウェーブインデックスです。</param>
	/// <returns>ウェーブです。</returns>
	private Wave CreateWave( int iIndex )
	{
		// Negative indices format with a sign, for example -1 becomes "Wave_-001".
		GameObject _WaveObject = new GameObject( string.Format( "Wave_{0:000}", iIndex ) );
		_WaveObject.transform.parent = this.mTransform;
		_WaveObject.transform.localScale = Vector3.one;
		Wave _Wave = _WaveObject.AddComponent<Wave>();

		this.SetUpWave( _Wave, iIndex );

		return _Wave;
	}
	/// <summary>
	/// ウェーブをセットアップします。
	/// </summary>
	/// <param name="iWave">ウェーブです。</param>
	/// <param name="iIndex">ウェーブインデックスです。</param>
	private void SetUpWave( Wave iWave, int iIndex )
	{
		iWave.SetUp( this, iIndex );

		// コインを生成
		if( this.mNextCoinWave == iIndex
				&&  this.CoinPatterns.Length > 0 ) {
			if( this.mIsCoin ) {
				iWave.GenerateCoins( this.CoinPatterns[Random.Range( 0, this.CoinPatterns.Length )] );
			}
			this.mNextCoinWave += Random.Range( this.mCoinSpanMin, this.mCoinSpanMax + 1 );
		}

		// 障害物を生成
		float _WaveDistance = iWave.GetDistance();
		// The obstruct cursor only grows, so leftward recycling places nothing new. For example,
		// with the cursor at 40 and a wave distance of 35, 40 < 45 places one obstruct; adding a
		// span of 8 gives 48 and stops the loop.
		while( this.mObstructDistance < _WaveDistance + 10.0f ) {
			if( this.mIsObstruct ) {
				ObstructController _Obstruct = this.CreateObstruct();
				if( _Obstruct != null ) {
					_Obstruct.SetUp( this.mObstructDistance );
				}
			}
			// The cursor advances even when obstructs are disabled, which keeps the spacing for
			// later obstructs unchanged.
			this.mObstructDistance += Random.Range( this.mObstructSpanMin, this.mObstructSpanMax );
		}
	}
	/// <summary>
	/// 障害物を作成します。
	/// </summary>
	/// <returns>障害物です。</returns>
	private ObstructController CreateObstruct()
	{
		if( this.mObstructs == null ) {
			return null;
		}
		if( this.mObstructs.Length == 0 ) {
			return null;
		}

		ST_SceneManager _SceneManager = ST_SceneManager.GetInstance();

		// Each rate becomes an integer weight of truncated rate×10000. Rates 0.3 and 0.7 give 3000
		// and 7000. A roll of 4500 fails the first weight, drops to 1500 and picks the second
		// obstruct.
		int _RateSum = 0;
		foreach( Stage.Obstruct _O in mObstructs ) {
			_RateSum += ( int )( _O.Rate * 10000.0f );
		}
		
		// If every weight is 0, the roll is 0 and no weight exceeds it, so null is returned.
		int _RandomResult = Random.Range( 0, _RateSum );
		foreach( Stage.Obstruct _O in mObstructs ) {
			int _Weight = ( int )( _O.Rate * 10000.0f );
			if( _RandomResult < _Weight ) {
				string _Key = string.Format( WaveController.OBSTRUCT_RESOURCE_FORMAT, _O.ResourceID );
				Transform _Resource = ST.Resources.Get<Transform>( _Key );
				if( _Resource == null ) {
					// A missing resource ends the search and yields null, with no retry on another
					// entry.
					break;
				}
				// Obstructs are instantiated through the scene manager rather than under this
				// controller's transform.
				Transform _Instance = _SceneManager.Instantiate<Transform>( _Resource );
				_Resource = null;
				return _Instance.GetComponent<ObstructController>();
			}
			_RandomResult -= _Weight;
		}
		
		return null;
	}

	// ========================================
	// unity change event
	/// <summary>
	/// 起動時の処理です。
	/// </summary>
	private void Awake()
	{
		mTransform = this.transform;
		mHeight = 1.0f;
		mSpeed = 1.0f;
		mIsPlaying = false;
		// Coins, obstructs and material items stay off until SetUp enables them.
		mIsCoin = false;
		mIsObstruct = false;
		mIsMaterialItem = false;
		mSpeeds = null;
		mSpeedIndex = 0;
		mSpeedSeconds = 0.0f;
		mSeconds = 0.0f;
		mSecondsLimit = 0.0f;
		mPrevPrev = null;
		mPrevious = null;
		mCurrent = null;
		mNext = null;
		mNextNext = null;
		mTubeRideLine = null;
		mDistance = 0.0f;
		mNextCoinWave = 0;
		mObstructs = null;
		mObstructSpanMin = 0.0f;
		mObstructSpanMax = 0.0f;
		mObstructDistance = 0.0f;
	}
	/// <summary>
	/// 更新時の処理です。
	/// </summary>
	private void Update()
	{
		if( !mIsPlaying ) {
			return;
		}

		// The game's own delta time is used instead of Unity's frame time.
		float _DeltaTime = SurfingManager.GetDeltaTime();

		// Each speed entry holds for its Seconds, measured in unscaled delta time, before the next
		// entry takes over; the last entry is held indefinitely. For example, entries {1, 10s} and
		// {2, ...} switch to speed 2 after about 10 s. The frame that switches adds no time.
		if( mSpeedIndex < mSpeeds.Length - 1 ) {
			if( mSpeedSeconds >= mSpeeds[mSpeedIndex].Seconds ) {
				++mSpeedIndex;
				mSpeed = mSpeeds[mSpeedIndex].Speed;
				mSpeedSeconds = 0.0f;
			} else {
				mSpeedSeconds += _DeltaTime;
			}
		}

		// The clock runs at the current speed, and its limited copy is clamped to the range 0 to
		// 5.
		mSeconds += mSpeed * _DeltaTime;
		mSecondsLimit = Mathf.Clamp( mSeconds, 0.0f, WaveController.SECONDS_LIMIT );
	}
}
