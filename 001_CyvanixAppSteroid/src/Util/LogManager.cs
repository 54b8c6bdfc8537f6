/*
 * Reads and clears a log kept by an Android Java class through Unity's Java bridge, and can save
 * that log text to a file. On other platforms GetLog returns an empty string and the other calls
 * do nothing.
 */
namespace Cyvanix.AppSteroid.Util {
using UnityEngine;

public class LogManager : MonoBehaviour  {

	public static string GetLog() {
		if( Application.platform == RuntimePlatform.Android) {

			var unity_sensor = new AndroidJavaClass("com.cyvanix.sdk.unity.LogManager");
			return unity_sensor.CallStatic<string>("GetLog");
		}

		return System.String.Empty;
	}

	public static void Clear() {
		if( Application.platform == RuntimePlatform.Android) {
			var unity_sensor = new AndroidJavaClass("com.cyvanix.sdk.unity.LogManager");
			unity_sensor.CallStatic("Clear");
		}
	}

	public static void SaveLog(string path) {
		// 端末内のすべてを含むログを取得して、pathに保存する
		if( Application.platform == RuntimePlatform.Android) {
			// The file is written only on Android, where GetLog can return the device log.
			System.IO.File.WriteAllText(path,GetLog());
		}

	}
}
}
