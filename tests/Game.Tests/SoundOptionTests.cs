using Xunit;

/// <summary>
/// G4, sound options: the pause menu's buttons set ST_SoundManager's BGM and SE volumes (On is
/// full, Off is silent, the sliders in between) and save the sound part of the data at once; the
/// next start loads them back. Playing a sound stops at its prefab (Sounds/*), which is not written.
/// </summary>
public class SoundOptionTests
{
	[Fact]
	public void TheVolumesThePauseMenuSetsAreKeptInTheSave()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		ST_SoundManager aSound = ST_SoundManager.GetInstance();

		// BGM Off, then the SE slider dragged past its end, each saved as Menu_Pause saves it.
		aSound.SetVolumeBGM(0.0f);
		ST_GameData.GetInstance().Save(new string[] { "SND" });
		aSound.SetVolumeSE(1.4f);
		ST_GameData.GetInstance().Save(new string[] { "SND" });
		Assert.Equal(1.0f, aSound.GetVolumeSE());

		GameBoot.Boot(aRoot, 1);
		aSound = ST_SoundManager.GetInstance();
		Assert.Equal(0.0f, aSound.GetMasterVolumeBGM());
		Assert.Equal(1.0f, aSound.GetMasterVolumeSE());

		// BGM On, then the SE slider at 0.4.
		aSound.SetVolumeBGM(1.0f);
		aSound.SetVolumeSE(0.4f);
		ST_GameData.GetInstance().Save(new string[] { "SND" });

		GameBoot.Boot(aRoot, 1);
		Assert.Equal(1.0f, ST_SoundManager.GetInstance().GetVolumeBGM());
		Assert.Equal(0.4f, ST_SoundManager.GetInstance().GetVolumeSE());
	}
}
