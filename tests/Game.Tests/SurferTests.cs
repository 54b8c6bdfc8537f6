using UnityEngine;
using Xunit;

/// <summary>
/// G7, surfers: a surfer unlocks for its coins as Menu_CharacterSelect's unlock question does on
/// Yes; Menu_BoardSelect sets the board type, Menu_CharacterSelect's board list the board and
/// Menu_BoardPosition the board's place, through Surfers, Boards and GamePlayer. The surfer's
/// capability follows them and the save keeps them. The menus stop at their prefabs, so the test
/// makes their calls, in their order, up to the unlock sound, whose prefab is not written either.
/// </summary>
public class SurferTests
{
	[Fact]
	public void ASurferUnlocksForCoinsAndKeepsItsBoardTypeBoardAndPosition()
	{
		string aRoot = GameBoot.NewDataRoot();
		GameBoot.Boot(aRoot, 1);
		GameBoot.FinishTutorial();
		GamePlayer aPlayer = GamePlayer.GetInstance();
		aPlayer.AddCoin(6000);

		Assert.False(Unlock(3));
		Assert.True(Unlock(2));
		Assert.Equal(1000, aPlayer.GetCoin());

		Surfer aSurfer = aPlayer.GetCurrentSurfer();
		aSurfer.SetBoardType(BoardType.LONG_BOARD);
		Board aBoard = Boards.GetInstance().GetBoard(16);
		aSurfer.SetBoard(aBoard.Type, aBoard);
		// ControlUp three times from the middle of five places: the last place.
		int aPosition = aSurfer.GetPositionIndex() + 3;
		aSurfer.SetPositionIndex(Mathf.Clamp(aPosition, 0, aSurfer.Positioning.Length - 1));

		Application.Quit();
		GameBoot.Boot(aRoot, 1);
		aSurfer = GamePlayer.GetInstance().GetCurrentSurfer();
		Assert.Equal(2, aSurfer.ID);
		Assert.True(aSurfer.IsUnlocked() && !Surfers.GetInstance().GetSurfer(3).IsUnlocked());
		Assert.Equal(4, aSurfer.GetPositionIndex());
		Capability aCapability = aSurfer.GetCapability();
		Assert.Equal(16, aCapability.GetBoardID());
		// Place -2 at 0.97, board 14, the surfer's long board 3, the first wear 1.
		Assert.Equal(16.0 * 0.97, aCapability.GetMaxSpeed(), 4);
	}

	//! @brief What Menu_CharacterSelect's unlock question does on Yes, up to its sound.
	private static bool Unlock(int iSurferID)
	{
		GamePlayer aPlayer = GamePlayer.GetInstance();
		Surfer aSurfer = Surfers.GetInstance().GetSurfer(iSurferID);
		if (aSurfer.IsUnlocked() || aPlayer.GetCoin() < aSurfer.NeedRainbowCoin)
		{
			return false;
		}
		aSurfer.SetUnlocked(true);
		aPlayer.AddCoin(-aSurfer.NeedRainbowCoin);
		aPlayer.SetCurrentSurferID(aSurfer.ID);
		ST_GameData.GetInstance().Save();
		return true;
	}
}
