/*
 *	@file 	DialogModeDefine.cs
 *	@brief	モード設定定数
 */

namespace NativeDialogModes
{
	/// <summary>
	/// Numbered from 0 in order; append new modes to keep existing values.
	/// </summary>
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG,
	};
};
