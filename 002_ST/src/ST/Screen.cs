/*
 * Maps a four-value orientation choice onto Unity's autorotation flags and, unless DEFAULT is
 * chosen, switches the screen to auto-rotation so those flags apply.
 */
using UnityEngine;
using ST;

namespace ST
{
	//*********************************************************************************************************
	//! @class	Screen
	//! @brief	スクリーンの設定を行うクラス
	//*********************************************************************************************************
	public static class Screen
	{
		//! @brief 画面の向き
		public enum Orientation
		{
			DEFAULT,		//!< 設定しない
			PORTRAIT,		//!< 画面を立てに維持する
			LANDSCAPE,		//!< 画面を横に維持する
			ALL,			//!< 画面を 縦、横 どちらも許可する
		};
		
		//! @brief 画面の向きを制御する
		public static void SetOrientation(Orientation iOrientation)
		{
			// Orientation オブジェクトをいったん初期化しないと変化しない
			UnityEngine.Screen.autorotateToPortrait = iOrientation == Orientation.ALL || iOrientation == Orientation.PORTRAIT;
			// PORTRAIT allows both portrait directions, LANDSCAPE both landscape ones and ALL all
			// four, while DEFAULT clears every flag.
			UnityEngine.Screen.autorotateToPortraitUpsideDown = iOrientation == Orientation.ALL || iOrientation == Orientation.PORTRAIT;
			UnityEngine.Screen.autorotateToLandscapeLeft = iOrientation == Orientation.ALL || iOrientation == Orientation.LANDSCAPE;
			UnityEngine.Screen.autorotateToLandscapeRight = iOrientation == Orientation.ALL || iOrientation == Orientation.LANDSCAPE;
			
			// DEFAULT leaves the current screen orientation as it is instead of turning on
			// rotation.
			if (iOrientation != Orientation.DEFAULT)
			{
				UnityEngine.Screen.orientation = ScreenOrientation.AutoRotation;
			}
		}
	}
}
