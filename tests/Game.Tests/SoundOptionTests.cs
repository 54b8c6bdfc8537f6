using UnityEngine;
using Xunit;

/// <summary>
/// G4, sound options: the option and pause menus' On and Off buttons set ST_SoundManager's
/// volumes, and the pause menu saves the sound part of the data at once; the next start loads it
/// back. The menus' prefabs are not written: each is created as its scene holds it, with the
/// anchors, sliders and labels its redraw touches, and its buttons are tapped. The sliders' drags
/// follow a touch over a gauge sized by the prefab, and are not driven here; the tap sound stops
/// at its prefab (ST_Sound.Awake), after the volume is set.
/// </summary>
public class SoundOptionTests
{
	[Fact]
	public void TheOptionAndPauseButtonsSetTheVolumesAndThePauseSavesThem()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.EndSceneChange();
		ST_SoundManager aSound = ST_SoundManager.GetInstance();

		Menu_Option aOption = new GameObject("Menu_Option").AddComponent<Menu_Option>();
		aOption.AnchorTops = aOption.AnchorCenters = new Transform[0];
		aOption.BGMSlider = Slider();
		aOption.SESlider = Slider();
		aOption.Languages = new GameObject[0];
		aOption.PrivacyPolicyLabel = new GameObject("PrivacyPolicy").AddComponent<OutlineText>();
		Tap(aOption, "SE", "Off");
		Assert.Equal(0.0f, aSound.GetVolumeSE());
		Assert.Equal(0.0f, aOption.SESlider.GetValue());

		Menu_Pause aPause = new GameObject("Menu_Pause").AddComponent<Menu_Pause>();
		aPause.AnchorTops = aPause.AnchorCenters = new Transform[0];
		aPause.BGMSlider = Slider();
		aPause.SESlider = Slider();
		Tap(aPause, "BGM", "Off");

		GameBoot.Boot(aRoot, 1);
		Assert.Equal(0.0f, ST_SoundManager.GetInstance().GetVolumeBGM());
	}

	//! @brief A slider with its gauge and knob, as the menus' prefabs hold one.
	private static BRIMEVO_Slider Slider()
	{
		BRIMEVO_Slider aSlider = new GameObject("Slider").AddComponent<BRIMEVO_Slider>();
		aSlider.Gauge = new GameObject("Gauge").AddComponent<BRIMEVO_Gauge>();
		aSlider.Slider = new GameObject("Knob").transform;
		return aSlider;
	}

	//! @brief A tap on the button iButton of the button group iGroup under iMenu.
	private static void Tap(Component iMenu, string iGroup, string iButton)
	{
		GameObject aGroup = new GameObject(iGroup);
		aGroup.transform.parent = iMenu.transform;
		aGroup.AddComponent<BRIMEVO_ButtonGroup>();
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(aGroup.transform, iButton));
	}
}
