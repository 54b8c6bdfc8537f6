using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G7, surfers: Menu_CharacterSelect's Unlock on the surfer shown, answered Yes, unlocks it for its
/// coins, makes it the player's and saves; Menu_BoardSelect's Long sets its board type, a tap on
/// Menu_CharacterSelect's board list its board, and Menu_BoardPosition's ControlUp taps and OK its
/// place. The surfer's capability follows them and the save keeps them. The list's page, which the
/// controller reads as the surfer shown, is the menu's prefab's, so the test turns it. And
/// Menu_BoardPosition's BringIn, which starts the cursor at the surfer's place when the menu is
/// booted, stops at the prefab's transitions (Menu_Base.cs:38): the cursor starts where Awake
/// leaves it, at the first place.
/// </summary>
public class SurferTests
{
	[Fact]
	public void ASurferUnlocksForCoinsAndKeepsItsBoardTypeBoardAndPosition()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.EndSceneChange();
		GameBoot.FinishTutorial();
		GamePlayer aPlayer = GamePlayer.GetInstance();
		aPlayer.AddCoin(6000);
		// A long board bought beside the one owned from the start.
		Boards.GetInstance().GetBoard(17).SetUnlocked(true);
		CharacterSelectController aController = new GameObject("CharacterSelectController").AddComponent<CharacterSelectController>();
		Menu_CharacterSelect aMenu = new GameObject("Menu_CharacterSelect").AddComponent<Menu_CharacterSelect>();

		Unlock(aController, aMenu, 3);
		Assert.False(Surfers.GetInstance().GetSurfer(3).IsUnlocked());
		Unlock(aController, aMenu, 2);
		Assert.Equal(1000, aPlayer.GetCoin());

		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(new GameObject("Menu_BoardSelect").AddComponent<Menu_BoardSelect>(), "Long"));
		BRIMEVO_ButtonGroup aBoard = GameBoot.AddButton<BRIMEVO_ButtonGroup>(aMenu, "UI_Board_CS");
		aBoard.SetParameter(Boards.GetInstance().GetBoard(17));
		GameBoot.Tap(aBoard);
		// ControlUp five times from the first of five places: the last place.
		Menu_BoardPosition aPosition = new GameObject("Menu_BoardPosition").AddComponent<Menu_BoardPosition>();
		BRIMEVO_Button aControlUp = GameBoot.AddButton<BRIMEVO_Button>(GameBoot.AddButton<BRIMEVO_ButtonGroup>(aPosition, "BoardPosition"), "ControlUp");
		for (int i = 0; i < 5; i++)
		{
			GameBoot.Tap(aControlUp);
		}
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(aPosition, "OK"));

		Application.Quit();
		GameBoot.Boot(aRoot, 1);
		Surfer aSurfer = GamePlayer.GetInstance().GetCurrentSurfer();
		Assert.Equal(2, aSurfer.ID);
		Assert.True(aSurfer.IsUnlocked() && !Surfers.GetInstance().GetSurfer(3).IsUnlocked());
		Assert.Equal(4, aSurfer.GetPositionIndex());
		Capability aCapability = aSurfer.GetCapability();
		Assert.Equal(17, aCapability.GetBoardID());
		// Place -2 at 0.97, board 17, the surfer's long board 3, the first wear 1.
		Assert.Equal(19.0 * 0.97, aCapability.GetMaxSpeed(), 4);
	}

	/// <summary>
	/// The list scrolled to surfer iSurferID, which the controller reads from the menu's list (a
	/// prefab's) and the menu shows the next frame; then Unlock, answered Yes.
	/// </summary>
	private static void Unlock(CharacterSelectController iController, Menu_CharacterSelect iMenu, int iSurferID)
	{
		typeof(CharacterSelectController).GetField("mCurrentSurferID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(iController, iSurferID);
		FrameLoop.RunFrame();
		GameBoot.Tap(GameBoot.AddButton<BRIMEVO_Button>(iMenu, "Unlock"));
		GameBoot.Answer(iMenu, Button.YES);
	}
}
