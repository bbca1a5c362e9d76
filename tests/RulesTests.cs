using System;
using Xunit;

public class RulesTests : GameTest
{
	[Theory]
	[InlineData("лодка", true, true)]
	[InlineData("лодк", false, true)]
	[InlineData("абзац", true, true)]
	[InlineData("ааа", false, false)]
	[InlineData("ящика", false, false)]
	public void WordbookFindsWordsAndPrefixes(string text, bool word, bool prefix)
	{
		Assert.Equal(word, Wordbook.Instance.Contains(text));
		Assert.Equal(prefix, Wordbook.Instance.HasWords(text));
	}

	// Level 9 from the editor: row 0 "ПАРК" (П with a letter limit of 4 when asked), row 2 "ПАР"; then the Test scene.
	string PlayBoard(bool limit, params string[] settings)
	{
		Play("Editor", settings);
		Type("type Level #: 9", "gui п", "tap 0,0", "tap 0,2", "gui а", "tap 1,0", "tap 1,2", "gui р", "tap 2,0", "tap 2,2",
			"gui к", "tap 3,0", "gui ∧³", limit ? "tap 0,0" : "wait 0", "gui Play", "wait 1");
		return Show();
	}

	[Fact]
	public void AWordThroughALimitedLetterNeedsThatManyLetters()
	{
		PlayBoard(true, "type Steps limit: 10", "type Chips count: 50");
		Type("drag 0,0 1,0 2,0", "wait 2");
		Assert.Contains("Score: 0", Show());
		Type("drag 0,2 1,2 2,2", "wait 2", "drag 0,0 1,0 2,0 3,0", "wait 2");
		Assert.Contains("Score: 25", Show());
		Type("gui Editor"); // the editor keeps the played level for its return
	}

	[Fact]
	public void AWinKeepsTheBestStarsAndScoreAndOpensTheNextLevel()
	{
		Assert.True(LevelManager.GetLevelIsOpen(1));
		Assert.False(LevelManager.GetLevelIsOpen(2));
		string[] settings = { "type Score 1 star: 9", "type Score 2 star: 16", "type Score 3 star: 25", "type Steps limit: 1", "type Chips count: 3" };
		PlayBoard(false, settings);
		Type("drag 0,0 1,0 2,0 3,0", "wait 8");
		Assert.Contains("Stars: **", Show());
		Type("gui Editor", "wait 1", "gui Play", "wait 1", "drag 0,2 1,2 2,2", "wait 8");
		string screen = Show();
		Assert.Contains("GAME WIN", screen);
		Assert.Contains("Score: 9", screen);
		Type("gui Editor");
		Assert.Equal(2, LevelManager.GetLevelStars(9));
		Assert.Equal(16, LevelManager.GetLevelBestScore(9));
		Assert.False(LevelManager.GetLevelIsSync(9));
		Assert.True(LevelManager.GetLevelIsOpen(10));
		Assert.Equal(3, Player.Energy);
	}

	// Lives: the top bar's timer refills one per 15 minutes up to 3, keeping the part already waited;
	// starting a level costs one and, from full, starts the timer.
	[Theory]
	[InlineData("Map", 1, 16.5, 2, "EnergyTimer: 13:")]
	[InlineData("Map", 1, 50.0, 3, null)]
	[InlineData("Map", 2, 5.5, 2, "EnergyTimer: 09:")]
	[InlineData("Game", 3, 0.0, 2, "EnergyTimer: 14:5")]
	[InlineData("Game", 2, 5.5, 1, "EnergyTimer: 09:")]
	public void LivesRefillAndCost(string scene, int energy, double minutesAgo, int expected, string timer)
	{
		Player.Energy = energy;
		if (minutesAgo > 0)
			Player.LastDateEnergy = DateTime.UtcNow.AddMinutes(-minutesAgo).Ticks;
		Play(scene, "wait 1");
		Assert.Equal(expected, Player.Energy);
		if (timer != null)
			Assert.Contains(timer, Show());
		else
			Assert.DoesNotContain("EnergyTimer", Show());
	}

	// A free ticket a day: the map's spinner button counts down from the last ticket spent.
	[Theory]
	[InlineData(2, 0, "SpinnerTimer: 21ч 59м")]
	[InlineData(25, 1, null)]
	public void AFreeTicketADay(int hoursAgo, int tickets, string timer)
	{
		Player.LastDateTickets = DateTime.UtcNow.AddHours(-hoursAgo).Ticks;
		Play("Map", "wait 1");
		Assert.Equal(tickets, Player.Tickets);
		if (timer != null)
			Assert.Contains(timer, Show());
		else
			Assert.DoesNotContain("SpinnerTimer", Show());
	}

	[Theory]
	[InlineData(1, 1)]
	[InlineData(28, 1)]
	[InlineData(29, 2)]
	[InlineData(56, 2)]
	[InlineData(57, 3)]
	[InlineData(84, 3)]
	public void LevelsComeInPacksOf28(int level, int pack)
	{
		Assert.Equal(pack, LevelManager.GetPackIndex(level));
	}

	[Fact]
	public void LogoutWipesThePlayerAndTheLevels()
	{
		Play("Start", "click VkButton", "wait 2");
		Player.Coins = 500;
		Player.AddBoost(E_BoostType.Find, 5);
		Player.Energy = 1;
		Player.IsEnergyInfinity = true;
		Player.EndDateEnergyInfinity = DateTime.UtcNow.AddDays(1).Ticks;
		Player.IsPurchasedStarterPack = true;
		LevelManager.SetLevelIsOpen(85, true);
		LevelManager.SetLevelStars(84, 3);
		Type("click SettingsButton", "wait 1", "click LogoutButton", "wait 1", "click OkButton", "wait 2");
		Assert.Contains("VkButton", Show());
		Assert.Equal(0, Player.Id);
		Assert.Equal(20, Player.Coins);
		Assert.Equal(1, Player.BoostFind);
		Assert.Equal(3, Player.Energy);
		Assert.False(Player.IsEnergyInfinity);
		Assert.Equal(0, Player.EndDateEnergyInfinity);
		Assert.False(Player.IsPurchasedStarterPack);
		Assert.False(LevelManager.GetLevelIsOpen(85));
		Assert.Equal(0, LevelManager.GetLevelStars(84));
		Assert.Equal(1, LevelManager.GetLastOpenLevelIndex());
	}
}
