/*
 * Debug menu that toggles diagnostic flags, edits player currency and items, changes the current
 * surfer's gear and the current stage, and resets or quits the game, all chosen by button name.
 * OnButtonPressed matches the pressed button or button group by name. It changes state held in the
 * game singletons or in this class's static step sizes, then calls UpdateStatus, which reads the
 * displayed values back into the labels and highlight colours. BringIn fills the paging list and
 * resets the selected material type before its first refresh, and Terminate saves game data when
 * the menu closes.
 */
using UnityEngine;
using System.Linq;

public class Menu_Debug : BRIMEVO_Menu
{
	/// <summary>
	/// Paging list that BringIn empties and refills from Pages every time the menu opens, so
	/// reopening does not add the same pages twice.
	/// </summary>
	public BRIMEVO_PagingList PageList;
	public BRIMEVO_ScrollListItem[] Pages;
	
	/// <summary>
	/// Shown only while the debug manager's DebugMenuBG flag is set; UpdateStatus re-applies this
	/// on each refresh.
	/// </summary>
	public Renderer Background;
	public SpriteText HideDebugButton;
	public SpriteText DebugMenuBG;
	public SpriteText DebugRender;
	public SpriteText UnlockAll;
	public SpriteText DisableAds;
	public SpriteText TimeScale;
	public SpriteText Coin;
	public SpriteText CoinAdd;
	public SpriteText Surfer;
	public SpriteText ShortBoard;
	public SpriteText LongBoard;
	public SpriteText BodyBoard;
	public SpriteText Wear;
	public SpriteText Necklace;
	
	public SpriteText MatCoinType;
	public SpriteText MatCoin;
	public SpriteText MatCoinAdd;
	
	public SpriteText Event_MedalType;
	public SpriteText Event_Medal;
	public SpriteText Event_MedalAdd;
	
	public SpriteText CurrentStage;
	public SpriteText DailyBonus;



	/// <summary>
	/// Static re-entry guard for UpdateStatus, shared by every instance of this menu; set on entry
	/// and cleared at the end.
	/// </summary>
	private static bool sIsUpdating;
	/// <summary>
	/// Material type whose count is shown and edited; BringIn resets it to STONE_RED and
	/// SetMaterialItemType steps it.
	/// </summary>
	private MaterialItemType mMaterialItemType;
	/// <summary>
	/// Step sizes for coin, material item and event medal edits. Being static, they keep their
	/// values across openings of the menu; each starts at 1 and is moved by the matching
	/// Add-suffixed button group.
	/// </summary>
	private static int sCoinAdd = 1;
	private static int sMaterialItemAdd = 1;
	private static int sEventMedalAdd = 1;

	/// <summary>
	/// Runs the base call first, then rebuilds the page list and refreshes the labels.
	/// </summary>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		
		PageList.ClearItems(false);
		foreach (BRIMEVO_ScrollListItem item in Pages)
		{
			PageList.AddItem(item);
		}
		
		mMaterialItemType = MaterialItemType.STONE_RED;
		
		UpdateStatus();
	}

	/// <summary>
	/// Saves game data after the base termination, so changes made in this menu are persisted when
	/// it closes, including the data reset by ResetGame.
	/// </summary>
	public override void Terminate()
	{
		base.Terminate();
		
		ST_Singleton<ST_GameData>.GetInstance().Save();
	}

	/// <summary>
	/// Dispatches on the button's name: plain toggle buttons first, then button groups whose
	/// pressed child (Add or Sub) is read with GetCaller, then reset, daily bonus and quit. A
	/// handled button returns true; anything else goes to the base handler. Most changes are
	/// followed by UpdateStatus so the labels match the new state.
	/// </summary>
	public override bool OnButtonPressed(BRIMEVO_ButtonAction iButton)
	{
		ST_DebugManager debugManager = ST_Singleton<ST_DebugManager>.GetInstance();
		Game game = ST_Singleton<Game>.GetInstance();
		GamePlayer player = ST_Singleton<GamePlayer>.GetInstance();

		// Common
		if (iButton.name == "HideDebugButton")
		{
			// Each toggle flips the current flag and refreshes, so pressing twice restores the
			// original value.
			debugManager.SetHideDebugButton(!debugManager.IsHideDebugButton());
			UpdateStatus();
			
			return true;
		}
		else if (iButton.name == "DebugMenuBG")
		{
			debugManager.SetDebugMenuBG(!debugManager.IsDebugMenuBG());
			UpdateStatus();
			
			return true;
		}
		else if (iButton.name == "DebugRender")
		{
			debugManager.SetDebugRender(!debugManager.IsDebugRender());
			UpdateStatus();
			
			return true;
		}
		else if (iButton.name == "UnlockAll")
		{
			debugManager.SetUnlockAll(!debugManager.IsUnlockAll());
			UpdateStatus();
			
			return true;
		}
		else if (iButton.name == "DisableAds")
		{
			game.SetDisableAds(!game.IsDisableAds());
			UpdateStatus();
			
			return true;
		}
		else if (iButton.name == "DebugWaveRender")
		{
			UpdateWaves();
			UpdateStatus();
			
			return true;
		}

		// Cheat
		BRIMEVO_ButtonGroup group = iButton as BRIMEVO_ButtonGroup;
		if (group != null)
		{
			if (group.name == "TimeScale")
			{
				BRIMEVO_ButtonAction caller = group.GetCaller();
				if (caller.name == "Add")
				{
					UpdateStatus();
				}
				else if (caller.name == "Sub")
				{
					UpdateStatus();
				}
				
				return true;
			}
			else if (group.name == "Coin")
			{
				BRIMEVO_ButtonAction caller = group.GetCaller();
				if (caller.name == "Add")
				{
					// Coin changes by the current step; Sub passes the negated step to the same
					// AddCoin call.
					player.AddCoin(sCoinAdd);
					UpdateStatus();
				}
				else if (caller.name == "Sub")
				{
					player.AddCoin(-sCoinAdd);
					UpdateStatus();
				}
				
				return true;
			}
			else if (group.name == "CoinAdd")
			{
				BRIMEVO_ButtonAction caller = group.GetCaller();

				// p becomes the largest power of ten not above the step, e.g. step 35 gives p 10
				// and step 100 gives p 100.
				int p = 1;
				while (sCoinAdd >= p * 10)
				{
					p *= 10;
				}
				
				// Add raises the step by p, capped at 100000000: 1 to 9 rise by one, 10 becomes
				// 20, 90 becomes 100.
				if (caller.name == "Add")
				{
					sCoinAdd = Mathf.Min(sCoinAdd + p, 100000000);
					UpdateStatus();
				}
				else if (caller.name == "Sub")
				{
					// When the step is exactly a power of ten, Sub uses the next lower power so it
					// walks back down the same sequence: 100 becomes 90 and 10 becomes 9. At 1, p
					// becomes 0 and the step stays 1.
					if (p == sCoinAdd)
					{
						p /= 10;
					}
					sCoinAdd = Mathf.Max(sCoinAdd - p, 0);
					UpdateStatus();
				}
				
				return true;
			}
			else
			{
				// The remaining groups edit the current surfer or per-type values; the surfer is
				// read once here and reused.
				Surfer curSurfer = player.GetCurrentSurfer();
				if (group.name == "Surfer")
				{
					Surfer[] surfers = ST_Singleton<Surfers>.GetInstance().GetSurfers();

					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						// Add looks for the current ID among all but the last entry and selects
						// the next one, so at the last entry, or when the ID is not in the list,
						// nothing changes. Sub mirrors this from index 1 to select the previous
						// entry. The board, wear and necklace groups follow the same pattern.
						for (int i = 0; i < surfers.Length - 1; ++i)
						{
							if (surfers[i].ID == curSurfer.ID)
							{
								curSurfer = surfers[i + 1];
								player.SetCurrentSurferID(curSurfer.ID);
								UpdateStatus();

								break;
							}
						}
					}
					else if (caller.name == "Sub")
					{
						for (int i = 1; i < surfers.Length; ++i)
						{
							if (surfers[i].ID == curSurfer.ID)
							{
								curSurfer = surfers[i - 1];
								player.SetCurrentSurferID(curSurfer.ID);
								UpdateStatus();

								break;
							}
						}
					}
					
					return true;
				}
				else if (group.name == "ShortBoard" || group.name == "LongBoard" || group.name == "BodyBoard")
				{
					// The initial value only satisfies definite assignment; the enclosing
					// condition guarantees one of the three branches sets it.
					BoardType boardType = BoardType.SHORT_BOARD;
					if (group.name == "ShortBoard")
					{
						boardType = BoardType.SHORT_BOARD;
					}
					else if (group.name == "LongBoard")
					{
						boardType = BoardType.LONG_BOARD;
					}
					else if (group.name == "BodyBoard")
					{
						boardType = BoardType.BODY_BOARD;
					}
					// Only boards of the chosen type are walked, and the surfer's board ID for
					// that type is replaced.
					Board[] boards = ST_Singleton<Boards>.GetInstance().GetBoards(boardType);

					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						for (int i = 0; i < boards.Length - 1; ++i)
						{
							if (boards[i].ID == curSurfer.GetBoardID(boardType))
							{
								curSurfer.SetBoardID(boardType, boards[i + 1].ID);
								UpdateStatus();

								break;
							}
						}
					}
					else if (caller.name == "Sub")
					{
						for (int i = 1; i < boards.Length; ++i)
						{
							if (boards[i].ID == curSurfer.GetBoardID(boardType))
							{
								curSurfer.SetBoardID(boardType, boards[i - 1].ID);
								UpdateStatus();

								break;
							}
						}
					}
					
					return true;
				}
				else if (group.name == "Wear")
				{
					Wear[] wears = ST_Singleton<Wears>.GetInstance().GetWears();

					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						for (int i = 0; i < wears.Length - 1; ++i)
						{
							if (wears[i].ID == curSurfer.GetWearID())
							{
								curSurfer.SetWearID(wears[i + 1].ID);
								UpdateStatus();

								break;
							}
						}
					}
					else if (caller.name == "Sub")
					{
						for (int i = 1; i < wears.Length; ++i)
						{
							if (wears[i].ID == curSurfer.GetWearID())
							{
								curSurfer.SetWearID(wears[i - 1].ID);
								UpdateStatus();

								break;
							}
						}
					}
					
					return true;
				}
				else if (group.name == "Necklace")
				{
					Necklace[] necklaces = ST_Singleton<Necklaces>.GetInstance().GetNecklaces();

					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						for (int i = 0; i < necklaces.Length - 1; ++i)
						{
							if (necklaces[i].ID == curSurfer.GetNecklaceID())
							{
								curSurfer.SetNecklaceID(necklaces[i + 1].ID);
								UpdateStatus();

								break;
							}
						}
					}
					else if (caller.name == "Sub")
					{
						for (int i = 1; i < necklaces.Length; ++i)
						{
							if (necklaces[i].ID == curSurfer.GetNecklaceID())
							{
								curSurfer.SetNecklaceID(necklaces[i - 1].ID);
								UpdateStatus();

								break;
							}
						}
					}
					
					return true;
				}
				else if (group.name == "MaterialItemType")
				{
					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						// Moves the selected type by one in either direction; SetMaterialItemType
						// clamps the result.
						SetMaterialItemType(1);
						UpdateStatus();
					}
					else if (caller.name == "Sub")
					{
						SetMaterialItemType(-1);
						UpdateStatus();
					}
					
					return true;
				}
				else if (group.name == "MaterialItem")
				{
					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						// Adds or subtracts the current material step for the selected type by
						// reading the count and writing it back on the player.
						int cur = ST_Singleton<GamePlayer>.GetInstance().GetMaterialItem(mMaterialItemType);
						ST_Singleton<GamePlayer>.GetInstance().SetMaterialItem(mMaterialItemType, cur + sMaterialItemAdd);
						UpdateStatus();
					}
					else if (caller.name == "Sub")
					{
						int cur = ST_Singleton<GamePlayer>.GetInstance().GetMaterialItem(mMaterialItemType);
						ST_Singleton<GamePlayer>.GetInstance().SetMaterialItem(mMaterialItemType, cur - sMaterialItemAdd);
						UpdateStatus();
					}
					
					return true;
				}
				else if (group.name == "MaterialItemAdd")
				{
					BRIMEVO_ButtonAction caller = group.GetCaller();
					
					// Same power-of-ten stepping as the CoinAdd group, applied to the material
					// item step.
					int p = 1;
					while (sMaterialItemAdd >= p * 10)
					{
						p *= 10;
					}
					
					if (caller.name == "Add")
					{
						sMaterialItemAdd = Mathf.Min(sMaterialItemAdd + p, 100000000);
						UpdateStatus();
					}
					else if (caller.name == "Sub")
					{
						if (p == sMaterialItemAdd)
						{
							p /= 10;
						}
						sMaterialItemAdd = Mathf.Max(sMaterialItemAdd - p, 0);
						UpdateStatus();
					}
					
					return true;
				}
				else if (group.name == "CurrentStage")
				{
					Stages stages = ST_Singleton<Stages>.GetInstance();
					
					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						// Stages supplies the neighbouring stage; a null result at either end
						// leaves the stage and the labels unchanged.
						Stage nextStage = stages.GetNextStage();
						if (nextStage != null)
						{
							stages.SetCurrentStage(nextStage);
							UpdateStatus();
						}
					}
					else if (caller.name == "Sub")
					{
						Stage prevStage = stages.GetPreviousStage();
						if (prevStage != null)
						{
							stages.SetCurrentStage(prevStage);
							UpdateStatus();
						}
					}
					
					return true;
				}
				else if (group.name == "EventMedal")
				{
					BRIMEVO_ButtonAction caller = group.GetCaller();
					if (caller.name == "Add")
					{
						int cur = ST_Singleton<GamePlayer>.GetInstance().GetEventMedal();
						ST_Singleton<GamePlayer>.GetInstance().SetEventMedal(cur + sEventMedalAdd);
						UpdateStatus();
					}
					else if (caller.name == "Sub")
					{
						int cur = ST_Singleton<GamePlayer>.GetInstance().GetEventMedal();
						ST_Singleton<GamePlayer>.GetInstance().SetEventMedal(cur - sEventMedalAdd);
						UpdateStatus();
					}
					return true;
				}
				else if (group.name == "EventMedalAdd")
				{
					BRIMEVO_ButtonAction caller = group.GetCaller();
					
					// Same power-of-ten stepping as the CoinAdd group, applied to the event medal
					// step.
					int p = 1;
					while (sEventMedalAdd >= p * 10)
					{
						p *= 10;
					}
					
					if (caller.name == "Add")
					{
						sEventMedalAdd = Mathf.Min(sEventMedalAdd + p, 100000000);
						UpdateStatus();
					}
					else if (caller.name == "Sub")
					{
						if (p == sEventMedalAdd)
						{
							p /= 10;
						}
						sEventMedalAdd = Mathf.Max(sEventMedalAdd - p, 0);
						UpdateStatus();
					}
					return true;
				}
			}
		}
		
		if (iButton.name == "ResetGame")
		{
			// Data is reset before the title scene is requested, and Terminate then saves the
			// reset data.
			ST_Singleton<ST_GameData>.GetInstance().Reset();

			ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.TITLE, true);
			Terminate();
			
			return true;
		}
		else
		if (iButton.name == "DailyBonus")
		{
			var db = ST_Singleton<DailyBonuses>.GetInstance();
			db.SetBonus(!db.IsBonus());
			
			this.UpdateStatus();

			return true;
		}
		
		if (iButton.name == "QuitGame")
		{
			UnityEngine.Application.Quit();

			return true;
		}
		
		return base.OnButtonPressed(iButton);
	}

	private void UpdateWaves()
	{
  	}
	
	private void SetMaterialItemType(int iMove)
	{
		// Works on the enum's numeric value clamped to 1..7, so stepping past either end stays at
		// the end value: 7 plus 1 stays 7.
		int type = (int)mMaterialItemType;
		type = Mathf.Clamp(type + iMove, 1, 7);

		mMaterialItemType = (MaterialItemType)type;
	}

	/// <summary>
	/// Copies the displayed values from the singletons and static steps into the labels, colours
	/// the toggles, refreshes all UI layout and shows or hides the background. Nested calls while
	/// the flag is set return at once without touching any label.
	/// </summary>
	public override void UpdateStatus()
	{
		// UI 재귀호출 방지
		if (sIsUpdating) return;
		sIsUpdating = true;
		
		ST_DebugManager debugManager = ST_Singleton<ST_DebugManager>.GetInstance();
		var db = ST_Singleton<DailyBonuses>.GetInstance();
		GamePlayer player = ST_Singleton<GamePlayer>.GetInstance();
		Stages stages = ST_Singleton<Stages>.GetInstance();
		Surfer curSurfer = player.GetCurrentSurfer();
		
		// Common
		HideDebugButton.Text = debugManager.IsHideDebugButton().ToString();
		DebugMenuBG.Text = debugManager.IsDebugMenuBG().ToString();
		DebugRender.Text = debugManager.IsDebugRender().ToString();
		UnlockAll.Text = debugManager.IsUnlockAll().ToString();
		DisableAds.Text = ST_Singleton<Game>.GetInstance().IsDisableAds().ToString();
		this.DailyBonus.Text = db.IsBonus().ToString();
		
		TimeScale.Text = ST_Singleton<ST_Time>.GetInstance().GetTimeScale().ToString();
		Coin.Text = player.GetCoin().ToString();
		CoinAdd.Text = sCoinAdd.ToString();
		Surfer.Text = curSurfer.GetName();
		// Gear labels fall back to an empty string when the surfer has no item of that kind.
		ShortBoard.Text = curSurfer.GetBoard(BoardType.SHORT_BOARD) != null ? curSurfer.GetBoard(BoardType.SHORT_BOARD).GetName() : string.Empty;
		LongBoard.Text = curSurfer.GetBoard(BoardType.LONG_BOARD) != null ? curSurfer.GetBoard(BoardType.LONG_BOARD).GetName() : string.Empty;
		BodyBoard.Text = curSurfer.GetBoard(BoardType.BODY_BOARD) != null ? curSurfer.GetBoard(BoardType.BODY_BOARD).GetName() : string.Empty;
		Wear.Text = curSurfer.GetWear() != null ? curSurfer.GetWear().GetName() : string.Empty;
		Necklace.Text = curSurfer.GetNecklace() != null ? curSurfer.GetNecklace().GetName() : string.Empty;
		
		MatCoinType.Text = mMaterialItemType.ToString();
		MatCoin.Text = player.GetMaterialItem(mMaterialItemType).ToString();
		MatCoinAdd.Text = sMaterialItemAdd.ToString();
		
		Event_Medal.Text = player.GetEventMedal().ToString();
		Event_MedalAdd.Text = sEventMedalAdd.ToString();
		
		// The stage label is rewritten only when a current stage exists, otherwise it keeps its
		// previous text; IDs are zero-padded, e.g. 7 shows as [007].
		if (stages != null && stages.GetCurrentStage() != null)
		{
			CurrentStage.Text = string.Format("[{0:000}]", stages.GetCurrentStage().ID);
		}
		
		// Gray is (0.5, 0.5, 0.5, 1); scaling by 0.5 also halves alpha, giving (0.25, 0.25, 0.25,
		// 0.5), so alpha is set back to 1 to keep dimmed labels opaque.
		Color HighLightColor = Color.gray;
		Color DimColor = Color.gray * 0.5f;
		DimColor.a = 1f;
		
		// Common
		HideDebugButton.SetColor(debugManager.IsHideDebugButton() ? HighLightColor : DimColor);
		DebugMenuBG.SetColor(debugManager.IsDebugMenuBG() ? HighLightColor : DimColor);
		DebugRender.SetColor(debugManager.IsDebugRender() ? HighLightColor : DimColor);
		UnlockAll.SetColor(debugManager.IsUnlockAll() ? HighLightColor : DimColor);
		DisableAds.SetColor(ST_Singleton<Game>.GetInstance().IsDisableAds() ? HighLightColor : DimColor);
		this.DailyBonus.SetColor(db.IsBonus() ? HighLightColor : DimColor);
		
		// UI Layout Update
		ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
		
		Background.enabled = debugManager.IsDebugMenuBG();
		
		// Cleared only at the end, so any call made above, including one reached through
		// UpdateStatusAll, is ignored.
		sIsUpdating = false;
	}
}
