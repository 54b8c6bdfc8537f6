/*
 * On Android builds using a split binary, waits until the main expansion (OBB) file is present
 * before loading the Main scene; elsewhere Main loads at once.
 */
using UnityEngine;
using ST;
using System.Collections;

/** OBB をダウンロードするクラス. */
public class OBBDownloader : MonoBehaviour
{
	private IEnumerator Start()
	{
		// 分割バイナリを利用する場合 && Android での場合.
		if (ST_Settings.GetInstance().IsSplitBinary && GooglePlayDownloader.RunningOnAndroid())
		{
			// 展開したファイルのパスを取得.
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			ST.Debug.Log("aExpansionPath  = " + expPath);
			if (expPath == null)
			{
				Application.Quit();
				yield break;
			}
			
			// メインファイルをチェック.
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			// Requests the download and checks again once per second until the main file appears.
			while (mainPath == null)
			{
				ST.Debug.Log("MainPath  = " + mainPath);
				GooglePlayDownloader.FetchOBB();
				yield return new WaitForSeconds(1.0f);

				mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			}
		}
		
		
		Application.LoadLevel("Main");
	}
}
