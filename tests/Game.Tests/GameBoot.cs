using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

/// <summary>
/// Boots the game as the player does: a fresh engine, the data folders under the given root, the
/// first scene, whose first frame loads Main (its objects: Game boots the game as it wakes), then
/// frames.
/// </summary>
public static class GameBoot
{
	private static readonly string ROOT = Path.Combine(Path.GetTempPath(), "GameTests-" + Process.GetCurrentProcess().Id);

	//! @brief The root is emptied when the tests are done.
	static GameBoot()
	{
		AppDomain.CurrentDomain.DomainUnload += (iSender, iArguments) => NewDataRoot();
	}

	//! @brief An empty root for the data folders (save data, PlayerPrefs): a first start.
	public static string NewDataRoot()
	{
		if (Directory.Exists(ROOT))
		{
			Directory.Delete(ROOT, true);
		}
		return ROOT;
	}

	//! @brief iSettings, when given, changes the loaded settings before Game reads them.
	public static void Boot(string iDataRoot, int iFrameCount, Action iSettings = null)
	{
		FrameLoop.Reset();
		Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", iDataRoot);
		if (iSettings != null)
		{
			iSettings();
		}
		Program.CreateFirstScene();
		Program.RunFrames(1 + iFrameCount);
	}

	//! @brief The CUSTOM tutorial over, as its end leaves it: until then the player's data is not saved.
	public static void FinishTutorial()
	{
		TutorialManager.GetInstance().SetFinish(TutorialPhase.CUSTOM, true);
		TutorialManager.GetInstance().SetEnabled(false);
	}
}
