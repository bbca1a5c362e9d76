/*
 * Checks game rules through scripted scenes and direct calls: wordbook word and prefix lookups,
 * the life spent when a level starts, and the reset of player, level and hidden-word state on
 * logout.
 */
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
		// Contains needs a whole word while HasWords accepts any prefix: "лодк" passes only the
		// second check, "ааа" neither.
		Assert.Equal(word, Wordbook.Instance.Contains(text));
		Assert.Equal(prefix, Wordbook.Instance.HasWords(text));
	}

	// Starting a level costs a life; from full it starts the refill timer, otherwise the timer runs on.
	[Theory]
	[InlineData(3, 0.0, "EnergyTimer: 14:5")]
	[InlineData(2, 5.5, "EnergyTimer: 09:")]
	public void StartingALevelCostsALife(int energy, double minutesAgo, string timer)
	{
		Player.Energy = energy;
		// Zero minutes leaves LastDateEnergy unchanged; from 3 lives the timer shows 14:5x after
		// one second, and 5.5 minutes in it shows 09:xx, fitting a 15-minute refill.
		if (minutesAgo > 0)
			Player.LastDateEnergy = DateTime.UtcNow.AddMinutes(-minutesAgo).Ticks;
		Play("Game", "wait 1");
		Assert.Equal(energy - 1, Player.Energy);
		Assert.Contains(timer, Show());
	}

	[Fact]
	public void LogoutWipesThePlayerTheLevelsAndTheHiddenWords()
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
		HiddenManager.Instance.SetStatus("остров", true);
		HiddenManager.Instance.foundWords.Add("якорь");
		Type("click SettingsButton", "wait 1", "click LogoutButton", "wait 1", "click OkButton", "wait 2");
		Assert.Contains("VkButton", Show());
		// Logout must restore the new-player values: 20 coins, one Find booster, 3 lives and only
		// level 1 open.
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
		Assert.False(HiddenManager.Instance.GetStatus("остров"));
		Assert.Empty(HiddenManager.Instance.foundWords);
	}
}
