/*
 * Declares the shared enumerations for ranks, player and enemy states, scenes, tricks, sound and
 * music IDs, layers, items, purchases and achievements. Most are implicit zero-based sequences.
 * SE, BGM and the two layer enums pin explicit values. Several enums declare aliases that share a
 * value with another member, so two names can compare equal. Nothing here holds state or logic;
 * the meaning of each value comes from the code that switches on or casts it.
 */
using UnityEngine;

public enum Sex
{
	MALE,
	FEMALE,
}

/// <summary>
/// 日本語 / 英語
/// </summary>
namespace ST
{
	public enum Language
	{
		ENGLISH,
		JAPANESE,
		KOREAN,
	}
}

/// <summary>
/// Ascends from NONE = 0 and F = 1 up to S = 7, the reverse of RankType's order, so an integer cast
/// between the two does not match letters: UserRank.S is 7 but RankType.S is 0.
/// </summary>
public enum UserRank
{
	NONE,	// なし
	F,
	E,
	D,
	C,
	B,
	A,
	S
}

public enum RankType
{
	S,
	A,
	B,
	C,
	D,
	E,
	F,
	
	/// <summary>
	/// MAX follows F and equals 7, the number of real ranks, so it can size an array indexed by
	/// RankType; it is not itself a rank.
	/// </summary>
	MAX,
}

public enum TrickRank
{
	/// <summary>
	/// Ordered best first: SSS is 0 and D is 14, so a lower integer means a higher rank.
	/// </summary>
	SSS,
	SS,
	S,
	AAA,
	AA,
	A,
	BBB,
	BB,
	B,
	CCC,
	CC,
	C,
	DDD,
	DD,
	D
}

public enum TrickType
{
	NEAR,
	FAR,
	SPECIAL,
}

public enum TraceMode
{
	ALL,
	XZ,
	Y,
}

public enum BoardType
{
	SHORT_BOARD,
	LONG_BOARD,
	BODY_BOARD,
}

public enum QuakeType
{
	RANDOM,
	SINE,
}

public enum PlayerState
{
	NONE,
	RIDE,	// サーフィン状態
	PADDLING,
	TAKE_OFF,
	TURN_LEFT,
	TURN_RIGHT,
	STUMBLE,
	FAILED_RIDE,
	FAILED,
}

public enum ItemType
{
	NONE,
	SHORT,
	LONG,
	BODY,
	COSTUME,
	NECKLACE,
}

public enum SharkState
{
	WAITING,
	APPEAR,
	IDLING,
	READY,
	ATTACK,
}

public enum CrocodileState
{
	WAITING,
	APPEAR,
	IDLING,
	READY,
	ATTACK,
}

public enum SandwarmState
{
	WAITING,
	APPEAR,
	IDLING,
	READY,
	JUMP_UP,
	JUMP_DOWN,
	LANDING,
}

public enum CometState
{
	WAITING,
	READY,
	ATTACK,
}

public enum DragonState
{
	WAITING,
	APPEAR,
	IDLING,
	READY,
	ATTACK,
	ATTACK_END,
}

public enum GolemState
{
	HIDING,
	WAITING,
	APPEAR,
	IDLING,
	READY,
	HEAD_HIDING,
	HEAD_APPEAR,
	HEAD_IDLING,
	HEAD_READY,
	HEAD_SHOUT,
	HEAD_ATTACK,
}

public enum Scene
{
	TITLE,
	CREDIT,
	HOME,
	CUSTOM,
	SURFING,
}

/// <summary>
/// トリックの状態
/// </summary>
public enum TrickState
{
	NONE,
	CHARGE,
	TRICK_IN,
	TRICK,
	TRICK_OUT,
}

public enum SE
{
	/// <summary>
	/// Declared before NONE but takes TAP_BUTTON's value, 1, since C# resolves the reference
	/// regardless of order; because it has an initializer it does not shift the numbering of the
	/// members after it.
	/// </summary>
	_OPTION_SE_VOLUME_CHECK	= TAP_BUTTON,
	
	NONE = 0,
	TAP_BUTTON,
	CANCEL,
	PLAY,
	SWIPE,
	CHANGE_ITEM,				//  5.
	EQUIP,
	GET_OOPARTS,
	BUY,
	JUMP_BIG,
	JUMP_SMALL,			// 10.
	LANDING,
	HIGH_SCORE,
	TITLE_START,
	FALL,
	UNLOCK,				// 15.
	BIGWAVE_WATER,
	GET_COIN,
	HIT_OBSTRUCT,
	UPGRADE,
	KEEP_IT_UP,			// 20.
	TRICK_MISS,
	WAVE,
	SEC30,
	TIME_UP,
	TRICK_CHANCE,			// 25.
	SHARK_ALERT_LEVST_1,
	SHARK_ALERT_LEVST_2,
	RESULT_SCOER_COUNT,
	SHARK_ATTACK,
	RESULT_OPART_COUNT,//30.
	TRICK_CHARGE,
	TRICK_COMMAND,
	TRICK_BONUS,
	DRAGON_VOICE,
	WORM_JUMP,//35
	GOLEM_VOICE,
	WARM_LANDING,
	DRAGON_ATTACK,
	GOLEM_APPEARANCE2,
	GOLEM_SHOUT,//40
	GOLEM_ATTACK,
	CROCODILE_SWIM,
	WORM_SWIM,
	GOLEM_APPEARANCE1,
	ROCKFALL_SPLASH,//45
	
	/// <summary>
	/// Each surface alias copies JUMP_BIG_SAND's 46, and the next member without an initializer
	/// counts on from the alias before it, so LANDING_SAND becomes 47. Inserting a plain member
	/// anywhere here renumbers every sound after it.
	/// </summary>
	JUMP_BIG_SAND,											// Big Jump 		： 砂丘面	// 46.
	JUMP_SMALL_SAND		= JUMP_BIG_SAND,					// Small Jump 		： 砂丘面
	JUMP_BIG_SNOW		= JUMP_BIG_SAND,					// Big Jump 		： 雪原面
	JUMP_SMALL_SNOW		= JUMP_BIG_SAND,					// Small Jump 		： 雪原面
	LANDING_SAND,											// Landing 	： 砂丘面	// 47.
	LANDING_SNOW		= LANDING_SAND,						// Landing 	： 雪原面
	FALL_SAND,												// FALL			： 砂丘面	// 48.
	FALL_SNOW			= FALL_SAND,						// FALL 			： 雪原面
	JUMP_BIG_MAGMA,											// Big Jump 		： 溶岩面		// 49.
	JUMP_SMALL_MAGMA	= JUMP_BIG_MAGMA,					// Small Jump 		： 溶岩面
	LANDING_MAGMA,											// Landing 	： 溶岩面		// 50.
	FALL_MAGMA,												// FALL 			： 溶岩面		// 51.
	JUMP_BIG_SPACE,											// Big Jump 		： 宇宙面		// 52.
	JUMP_SMALL_SPACE	= JUMP_BIG_SPACE,					// Small Jump 		： 宇宙面
	LANDING_SPACE,											// Landing 	： 宇宙面		// 53.
	FALL_SPACE	,											// FALL			： 宇宙面		// 54.
	BIGWAVE_OTHER	,										// BigWaveOther	： ステージ共通	// 55.
	
	/// <summary>
	/// Each group of three trick names shares one sound: TRICK_001 to TRICK_003 are 56, TRICK_004
	/// to TRICK_006 are 57, and so on up to 60 for TRICK_013 to TRICK_015.
	/// </summary>
	TRICK_001,												// 56.
	TRICK_002			= TRICK_001,
	TRICK_003			= TRICK_001,
	TRICK_004,												// 57.
	TRICK_005			= TRICK_004,
	TRICK_006			= TRICK_004,
	TRICK_007,												// 58.
	TRICK_008			= TRICK_007,
	TRICK_009			= TRICK_007,
	TRICK_010,												// 59.
	TRICK_011			= TRICK_010,
	TRICK_012			= TRICK_010,
	TRICK_013,												// 60.
	TRICK_014			= TRICK_013,
	TRICK_015			= TRICK_013,
	STAGE_UNLOCK,											// 61.
	TUBE_RIDE_BONUS,										// 62.
}

public enum BGM
{
	NONE,
	TITLE,
	STAGE,
	
	CUSTOM_001,
	/// <summary>
	/// CUSTOM_001 is 3 and CUSTOM_004 is pinned to 6, leaving 4 and 5 unnamed; SURFING_001 to
	/// SURFING_010 then run from 7 to 16, and RESULT is 17.
	/// </summary>
	CUSTOM_004	= 6,
	
	SURFING_001,
	SURFING_002,
	SURFING_003,
	SURFING_004,
	SURFING_005,
	SURFING_006,
	SURFING_007,
	SURFING_008,
	SURFING_009,
	SURFING_010,
	RESULT,
}

public enum UnityLayer
{
	/// <summary>
	/// Starts at 8, the first user layer in Unity, whose indices 0 to 7 are built in; values run to
	/// FALLING_OBJECT = 14. As a layer mask, a value becomes a bit, for example WAVE gives 1
	/// &lt;&lt; 9 = 512.
	/// </summary>
	PLAYER = 8,
	WAVE,
	COIN,
	OBSTRUCT,
	ENEMY,
	LENS_FLARE,
	FALLING_OBJECT,
}

namespace ST
{
	public enum Layer
	{
		/// <summary>
		/// Occupies Unity's top eight layer indices, 24 to 31; 31 is the highest layer Unity
		/// allows, so no member can be added above RESERVED_005.
		/// </summary>
		UI					= 24,
		UI_IGNORE_RAYCAST	= 25,
		UI_DROP_TARGET		= 26,
		RESERVED_001		= 27,
		RESERVED_002		= 28,
		RESERVED_003		= 29,
		RESERVED_004		= 30,
		RESERVED_005		= 31,
	}
}

/// <summary>
/// UIの表示状態
/// </summary>
public enum BRIMEVO_UIState
{
	BRING_IN,
	USUALLY,
	HOLD,
	DECISION,
	DISABLE,
	DISMISS,
}

/// <summary>
/// チュートリアルのフェイズ
/// </summary>
public enum TutorialPhase
{
	WELCOME,
	START_QUESTION,
	TITLE,
	STAGE_SELECT_1,
	CHARACTER_SELECT,
	SURFING,
	STAGE_SELECT_2,
	CUSTOM,
}

/// <summary>
/// イベントのメダルタイプ
/// </summary>
public enum EventMedalType
{
	NONE,//通常メダル
	MEDAL_001,//イベントメダル001
	MEDAL_002,//イベントメダル002
	MEDAL_003,//イベントメダル003
	
	/// <summary>
	/// MAX aliases MEDAL_003, which is 3 and the last real medal. RankType.MAX is instead one past
	/// the end, so a loop bounded by this MAX must include it.
	/// </summary>
	MAX = MEDAL_003,
}

/// <summary>
/// 購入用のオブジェクト
/// </summary>
public enum ProductType
{
	DISABLE_ADS,				// 広告除去
	COIN,							// コイン購入 [コンシューマブル]
	MEDAL,						// メダル購入 [コンシューマブル]
	MOVIE,						// ムービー購入 [ノンコンシューマブル]
}

/// <summary>
/// メダルの種類
/// </summary>
public enum MaterialItemType
{
	NONE,
	
	STONE_RED,
	STONE_ORANGE,
	STONE_YELLOW,
	STONE_GREEN,
	STONE_SYAN,
	STONE_BLUE,
	STONE_PURPLE,
	
	/// <summary>
	/// MAX equals STONE_PURPLE, 7, the last stone rather than a count. The stones use 1 to 7, the
	/// same numbers as BonusType's MATERIAL_RED to MATERIAL_PURPLE, with NONE and COIN both at 0.
	/// </summary>
	MAX = STONE_PURPLE,
}

/// <summary>
/// ボーナスの種類
/// </summary>
public enum BonusType
{
	COIN,
	MATERIAL_RED,
	MATERIAL_ORANGE,
	MATERIAL_YELLOW,
	MATERIAL_GREEN,
	MATERIAL_CYAN,
	MATERIAL_BLUE,
	MATERIAL_PURPLE,
}

public enum EquipType
{
	None,					//装備していない
	Buy,					//もっていない
	Equip,				//装備済み
}

public enum Button
{
	CANCEL,
	OK,
	YES,
	NO,
}

public enum Platform
{
	google,
	apple,
	facebook,
}

// AchievementParameter
public enum AchievementType
{
	TOTAL_COINS,
	GREATEST_RIDE_DISTANCE_IN_ONE_PLAY,
	UNLOCK_STAGE,
	HIGH_SCORE,
	TRICK_MASTERING_RATE,
	GREATEST_JUMP,
	EARN_COINS_IN_ONE_PLAY,
	TRICK_COUNTS_IN_ONE_PLAY,
	PARTICIPATE_EVENT,
}
