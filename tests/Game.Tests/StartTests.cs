using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// G1, the start: Game, the Main scene's object, brings up the framework and the singletons, loads
/// the tables from the data files and the save data, registers the scenes and requests TITLE;
/// quitting saves (what a save keeps: SaveDataTests, LocalizeTests, SoundOptionTests).
/// </summary>
public class StartTests
{
	[Fact]
	public void TheGameBootsOnItsDataRequestsTitleAndQuittingSaves()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 60);

		Assert.Equal(Count("Surfers"), Surfers.GetInstance().GetSurfers().Length);
		Assert.Equal(Count("Boards"), Boards.GetInstance().GetBoards().Length);
		Assert.Equal(Count("Stages"), Stages.GetInstance().GetStages().Length);
		Assert.Equal(Count("Wears"), Wears.GetInstance().GetWears().Length);
		Assert.Equal(Count("Necklaces"), Necklaces.GetInstance().GetNecklaces().Length);
		Assert.Equal(Count("AirTricks"), AirTricks.GetInstance().GetAirTricks().Length);
		Assert.Equal(Count("AirTurns"), AirTurns.GetInstance().GetAirTurns().Length);
		Assert.Equal(Count("AirTrickRatings"), AirTrickRatings.GetInstance().GetAirTrickRatings().Length);
		Assert.Equal(Count("Achievements"), Achievements.GetInstance().GetAchievements().Length);
		Assert.Equal(Count("DailyBonuses"), DailyBonuses.GetInstance().GetBonuses().Length);
		Assert.Equal(Count("InviteRewards"), InviteRewards.GetInstance().GetInviteRewards().Length);
		Assert.Equal(Count("Products"), Products.GetInstance().GetProducts().Length);
		Assert.Equal(Count("ST_GameStrings"), ST_GameStrings.GetInstance().GetGameStrings().Length);
		ST_SceneManager aScenes = ST_SceneManager.GetInstance();
		foreach (Scene aScene in System.Enum.GetValues(typeof(Scene)))
		{
			Assert.NotNull(aScenes.GetSceneRoot(aScene.ToString()));
		}
		Assert.True(aScenes.IsRequestScene(Scene.TITLE));

		string aSaveFile = Path.Combine(Application.persistentDataPath, ST_Settings.GetInstance().SaveFileName);
		Assert.False(File.Exists(aSaveFile));
		Application.Quit();
		Assert.True(File.Exists(aSaveFile));
	}

	//! @brief The number of items in a table's data file.
	private static int Count(string iTable)
	{
		string aResources = Path.Combine(Path.GetDirectoryName(typeof(GameObject).Assembly.Location), "Resources");
		return JObject.Parse(File.ReadAllText(Path.Combine(aResources, "STAssets/XML/" + iTable + ".st.json")))["List"].Count();
	}
}
