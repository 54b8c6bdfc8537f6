using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// G5, save and load: ST_GameData writes its values encrypted (Rijndael with 256-bit blocks) with
/// a check file holding the SHA-256 of what it wrote, and keeps two backups, the oldest replaced
/// once it is a minute old. A file that fails its check is passed over for the newest backup that
/// passes.
/// </summary>
public class SaveDataTests
{
	[Fact]
	public void TheSaveIsEncryptedCheckedAndABadOneGivesWayToTheNewestGoodBackup()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		string aSave = Path.Combine(Application.persistentDataPath, ST_Settings.GetInstance().SaveFileName);
		string[] aBackups = { aSave + "_back000", aSave + "_back001" };

		SaveSEVolume(0.3f);
		byte[] aData = File.ReadAllBytes(aSave);
		Assert.Equal(0, aData.Length % 32);
		Assert.DoesNotContain("SEVolume", Encoding.UTF8.GetString(aData));
		Assert.Equal(1, aBackups.Count(File.Exists));
		// That backup was made two minutes ago; the next save fills the other one.
		string aOlder = aBackups.Single(File.Exists);
		File.SetLastWriteTimeUtc(aOlder, DateTime.UtcNow.AddMinutes(-2));
		SaveSEVolume(0.6f);
		string aNewer = aBackups.Single(iBackup => iBackup != aOlder);

		File.WriteAllBytes(aSave, aData);
		Assert.Equal(0.6f, LoadSEVolume(aRoot));
		File.WriteAllText(aNewer + ".check", "spoilt");
		Assert.Equal(0.3f, LoadSEVolume(aRoot));
	}

	private static void SaveSEVolume(float iVolume)
	{
		ST_SoundManager.GetInstance().SetVolumeSE(iVolume);
		ST_GameData.GetInstance().Save();
	}

	private static float LoadSEVolume(string iRoot)
	{
		GameBoot.Boot(iRoot, 1);
		return ST_SoundManager.GetInstance().GetVolumeSE();
	}
}
