/*
 * Checks the map and meta game from the player's side. Tests sign in, move between the Start, Map,
 * Game and Cartoon scenes, and read the screens and the static player and level state. Guest signs
 * in as a guest and lands on the map. WriteOneWordLevel writes a level whose first move wins, and
 * Win opens it from the map and plays that move, so a test can make progress without the real
 * levels. Tests set Player, LevelManager and the other statics directly to arrange a case, then
 * read them back to check it.
 */
using System;
using System.IO;
using System.Linq;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The map and the meta game: sign-in, the map, the top bar, shop, starter pack, spinner, energy, settings, rating,
// friends and cartoons.
public class MetaTests : GameTest
{
	/// <summary>
	/// Logs out from the settings window and confirms; the friends test shows this ends on the
	/// Start scene with no player.
	/// </summary>
	static readonly string[] Logout = { "click SettingsButton", "wait 1", "click LogoutButton", "wait 1", "click OkButton", "wait 3" };

	// A live object by name, active or not.
	static GameObject Obj(string name)
	{
		// Takes the last match FindAll lists when a name repeats; Last throws when there is none.
		return Host.FindAll<Transform>().Last(t => t.name == name).gameObject;
	}

	string Guest(params string[] commands)
	{
		return Play("Start", "click GuestButton", "wait 2") + Type(commands);
	}

	// Level <index>: КОТ along the bottom row, one move to make; the word wins it with 3 stars and 109 points.
	void WriteOneWordLevel(int index)
	{
		// With thresholds 1, 5 and 9, the 9 points for кот alone already earn three stars.
		Level level = new Level { index = index, scoreOneStar = 1, scoreTwoStar = 5, scoreThreeStar = 9 };
		level.rule = new StepsRule { stepsLimit = 5, LevelAddChipsType = E_LevelAddChipsType.Regular };
		level.task = new StepsMakeTask { stepsLimit = 1 };
		for (int col = 0; col < Grid.COL_COUNT; col++)
			for (int row = 0; row < Grid.ROW_COUNT; row++)
				level.chips[col, row] = new LetterChipBase { letterId = row == 0 && col < 3 ? new[] { 10, 14, 18 }[col] : -1 };
		FileManager.Serialize(level, Path.Combine(AssetsFolder, "Resources", "Levels", index + ".bytes"));
		// The level is opened so its map button can be clicked.
		LevelManager.SetLevelIsOpen(index, true);
	}

	static void OpenLevelsTo(int lastOpen)
	{
		// Starts at 2 because level 1 can be played without opening, as
		// LevelWindowShowsTheLevelAndPlayStartsIt does.
		for (int i = 2; i <= lastOpen; i++)
			LevelManager.SetLevelIsOpen(i, true);
	}

	static string[] Win(int index)
	{
		// The long wait lets the win and its window finish before the next command.
		return new[] { "click Level" + index, "wait 1", "click PlayButton", "wait 4", "drag 0,0 1,0 2,0", "wait 15" };
	}

	[Fact]
	public void GuestIsRegisteredAndComesStraightBackToTheMap()
	{
		Guest();
		Assert.Equal(Config.SCENE_MAP_PATH, Host.CurrentScene);
		Assert.Equal(1, Player.Id);
		// Guest registration gives the player id 1 and a session key.
		Assert.NotEmpty(Player.SessionKey);

		Type("scene Start", "wait 2");
		// Loading Start again with a session goes straight to the map as the same player.
		Assert.Equal(Config.SCENE_MAP_PATH, Host.CurrentScene);
		Assert.Equal(1, Player.Id);
	}

	// VK user 2 wins level 3 and logs out; VK user 1 sees the friend on the map, in the level window and the
	// invite window, invites them; user 2 signs in again and gets the level back from the server.
	[Fact]
	public void WonLevelsFriendsAndInvitesGoThroughTheServer()
	{
		// The next VK sign-in returns user 2.
		VkApi.StandInUserId = 2;
		Play("Start", "click VkButton", "wait 2");
		WriteOneWordLevel(3);
		Type(Win(3));
		Type("click MapButton", "wait 3");
		Type(Logout);
		Assert.Equal(Config.SCENE_START_PATH, Host.CurrentScene);
		Assert.Equal(0, Player.Id);
		// After logout no player remains, and the level's local stars are cleared.
		Assert.Equal(0, LevelManager.GetLevelStars(3));

		VkApi.StandInUserId = 1;
		Type("click VkButton", "wait 3");
		UiMapFriend friend = Assert.Single(Host.FindAll<UiMapFriend>());
		// The friend's marker sits on level 4, the level their win opened.
		Assert.Equal(Obj("MapLevel4").transform.localPosition, friend.transform.localPosition);
		Assert.NotNull(friend.GetComponentInChildren<RawImage>().texture);
		// The friend's picture is loaded and stored as one file in the data cache.
		Assert.Single(Directory.GetFiles(Path.Combine(folder, "data", "cache")));

		// Level 3 is not open for user 1, so it is opened here for its window to show.
		LevelManager.SetLevelIsOpen(3, true);
		string levelWindow = Type("click Level3", "wait 2", "show");
		Assert.Contains("FriendName: ИГРОК 2", levelWindow);
		Assert.Contains("FriendScore: 109", levelWindow);
		Assert.NotNull(Assert.Single(Host.FindAll<UiLevelFriend>()).GetComponentInChildren<RawImage>().texture);

		Assert.Contains("FriendName: ИГРОК 2", Type("click CloseButton", "wait 1", "click InviteFriendsButton", "wait 2", "show"));
		// After the invite the friend no longer shows in the invite window.
		Assert.DoesNotContain("ИГРОК 2", Type("click InviteButton", "wait 1", "show"));
		// The invite pays its coins once, on top of the starting coins.
		Assert.Equal(Config.COINS_START + Config.COINS_INVITE_FRIEND, Player.Coins);

		Type("click CloseButton", "wait 1");
		Type(Logout);
		VkApi.StandInUserId = 2;
		Type("click VkButton", "wait 3");
		// Signing in as user 2 again brings their stars, best score and opened level back from the
		// server.
		Assert.Equal(3, LevelManager.GetLevelStars(3));
		Assert.Equal(109, LevelManager.GetLevelBestScore(3));
		Assert.True(LevelManager.GetLevelIsOpen(4));
	}

	// The fog covers the packs not reached, the ship changes after level 55, the map scrolls to the current level.
	[Theory]
	[InlineData(1, 1, 6585f, "Ship")]
	[InlineData(28, 1, 6585f, "Ship")]
	[InlineData(29, 2, 2499f, "Ship")]
	[InlineData(55, 2, 2499f, "Ship")]
	[InlineData(56, 2, 2499f, "Ship2")]
	[InlineData(84, 3, 0f, "Ship2")]
	public void MapShowsProgress(int lastOpen, int packs, float fogHeight, string ship)
	{
		Guest();
		OpenLevelsTo(lastOpen);
		Type("scene Map", "wait 2");

		// Packs are counted: levels up to 28 show one, 29 to 55 show two, and 84 shows three. The
		// fog shrinks from 6585 to 2499 and is gone with three.
		Assert.Equal(packs, Enumerable.Range(1, 3).Count(i => Obj("Pack" + i).activeSelf));
		RectTransform fog = (RectTransform)Obj("FogWar").transform;
		Assert.Equal(fogHeight > 0, fog.gameObject.activeSelf);
		if (fogHeight > 0)
			Assert.Equal(fogHeight, fog.sizeDelta.y);
		Assert.True(Obj(ship).activeSelf);
		Assert.False(Obj(ship == "Ship" ? "Ship2" : "Ship").activeSelf);

		float scroll = Host.FindAll<ScrollRect>()[0].verticalNormalizedPosition;
		// A vertical normalized position of 0 is the map's bottom, so only level 1 leaves the
		// scroll at 0.
		Assert.Equal(lastOpen > 1, scroll > 0);
		float bottom = scroll * (10000f - 960f);
		float levelY = ((RectTransform)Obj("MapLevel" + lastOpen).transform).anchoredPosition.y;
		// The current level's y must lie in the window that starts at the scrolled bottom.
		Assert.InRange(levelY, bottom, bottom + 960f);
	}

	[Fact]
	public void HiddenWordsFoundShowOnTheMap()
	{
		HiddenManager.Instance.SetStatus("остров", true);
		HiddenManager.Instance.SetStatus("якорь", true);
		// остров is found and already shown. якорь is also in foundWords, the list of words not
		// yet revealed on the map.
		HiddenManager.Instance.foundWords.Add("якорь");
		Guest();
		Assert.True(Obj("Hidden_остров").activeSelf);
		Assert.False(Obj("Hidden_якорь").activeSelf);
		// While the new word is being revealed, it starts hidden and the event system is off, so
		// input is blocked.
		Assert.False(Host.FindAll<EventSystem>()[0].enabled);

		Type("wait 8");
		Assert.True(Obj("Hidden_якорь").activeSelf);
		Assert.False(Obj("Hidden_сундук").activeSelf);
		// After the reveal, the word shows, the list is emptied and input is back; сундук was
		// never found.
		Assert.Empty(HiddenManager.Instance.foundWords);
		Assert.True(Host.FindAll<EventSystem>()[0].enabled);
	}

	[Fact]
	public void LevelWindowShowsTheLevelAndPlayStartsIt()
	{
		Guest();
		LevelManager.SetLevelStars(1, 2);
		// Level 2 is not open, so clicking it opens no window.
		Assert.DoesNotContain("LevelWindow", Type("click Level2", "wait 1", "show"));

		string window = Type("click Level1", "wait 1", "show");
		Assert.Contains("Title: УРОВЕНЬ 1", window);
		Assert.Contains("Task: Убери 18 фишек", window);
		// The window lights as many stars as level 1 has stored, here 2.
		Assert.Equal(2, Host.FindAll<Image>().Count(i => i.name.StartsWith("Star") && i.transform.parent.parent.name == "LevelWindow" && i.gameObject.activeSelf));

		Type("click ShopButton", "wait 1", "click boost_swap", "wait 1", "click OkButton", "wait 1", "click CloseButton", "wait 1");
		// A swap booster bought from the level window adds to the 1 each player starts with.
		Assert.Contains("BoostSwapCount: 2", Show());

		Type("click PlayButton", "wait 2");
		Assert.Equal(Config.SCENE_GAME_PATH, Host.CurrentScene);
		Assert.Equal(1, LevelManager.CurrLevelIndex);
		// Play spends one life from the full stock.
		Assert.Equal(Config.ENERGY_MAX - 1, Player.Energy);
	}

	// A life comes back every 15 minutes up to 3; the part of a quarter already waited is kept.
	[Theory]
	[InlineData(1, 16.5, 2, "13:29")]
	[InlineData(2, 5, 2, "09:59")]
	[InlineData(0, 50, 3, null)]
	public void TopBarRefillsLives(int energy, double minutesAgo, int expected, string timer)
	{
		Guest();
		Player.Energy = energy;
		Player.LastDateEnergy = DateTime.UtcNow.AddMinutes(-minutesAgo).Ticks;
		string screen = Type("scene Map", "wait 2", "show");

		// Lives are refilled from the last date. Traced: 16.5 minutes restores one life to make 2,
		// and the 1.5 minutes over leave 13:30 to wait, shown as 13:29. 5 minutes leave 09:59. 50
		// minutes would restore three, but the stock stops at 3 and the timer is hidden.
		Assert.Equal(expected, Player.Energy);
		Assert.Contains("EnergyCount: " + expected, screen);
		if (timer != null)
			Assert.Contains("EnergyTimer: " + timer, screen);
		else
			Assert.DoesNotContain("EnergyTimer", screen);
	}

	[Fact]
	public void UnlimitedLivesShowTheirTimerUntilTheyEnd()
	{
		Guest();
		Player.Energy = 1;
		Player.IsEnergyInfinity = true;
		Player.EndDateEnergyInfinity = DateTime.UtcNow.AddHours(3).Ticks;
		string screen = Type("scene Map", "wait 2", "show");
		Assert.Contains("EnergyTimer: 2ч 59м", screen);
		// While lives are unlimited, the count is hidden and the timer shows the time left.
		Assert.DoesNotContain("EnergyCount", screen);

		Player.EndDateEnergyInfinity = DateTime.UtcNow.Ticks;
		screen = Type("wait 1", "show");
		Assert.False(Player.IsEnergyInfinity);
		// Once the end time has passed, unlimited lives turn off and the count shows 3.
		Assert.Contains("EnergyCount: 3", screen);
	}

	[Fact]
	public void ShopSellsBoostersForCoinsAndTheUnpaidStoreFails()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		Guest("click ShopButton", "wait 1", "click boost_swap", "wait 1", "click OkButton", "wait 1");
		Assert.Equal(2, Player.BoostSwap);
		// A swap booster costs 15 coins.
		Assert.Equal(Config.COINS_START - 15, Player.Coins);

		Assert.Contains("Недостаточно монет для покупки", Type("click boost_swap", "wait 1", "click OkButton", "wait 1", "show"));
		// The second purchase lacks coins and changes nothing.
		Assert.Equal(2, Player.BoostSwap);

		Type("click CloseButton", "wait 1");
		// GameTest sets the store as not paid, so buying coins fails and leaves the coins
		// unchanged.
		Assert.Contains("Не удалось совершить покупку", Type("click coins_50", "wait 1", "click OkButton", "wait 1", "show"));
		Assert.Equal(Config.COINS_START - 15, Player.Coins);

		Type("click CloseButton", "wait 1");
		Assert.Contains("Не удалось восстановить покупки", Type("click RestoreButton", "wait 1", "show"));
	}

	[Fact]
	public void StarterPackFailsUnpaidAndCloses()
	{
		string screen = Guest("click StarterPackButton", "wait 1", "click OkButton", "wait 1", "show");
		Assert.Contains("Не удалось совершить покупку", screen);
		Assert.False(Player.IsPurchasedStarterPack);

		// Closing the failure message leaves the starter pack window open.
		Assert.Contains("windows: StarterPackWindow", Type("click CloseButton", "wait 1", "show"));
		screen = Type("click CancelButton", "wait 1", "show");
		Assert.DoesNotContain("StarterPackWindow", screen);
		// Cancel closes the window, and the map keeps its starter pack button.
		Assert.Contains("StarterPackButton", screen);
	}

	// The prize the wheel stops at is shown and given.
	void AssertPrizeGiven(int coins, int[] boosts)
	{
		// The wheel's prize is read from the sprite name after prize_. Coins_ followed by a number
		// adds that many coins, BoostsAll adds one of each booster, and Boost with a booster name
		// adds one of that kind.
		string prize = Obj("Prize").GetComponent<Image>().sprite.name.Substring("prize_".Length);
		if (prize.StartsWith("Coins_"))
			coins += int.Parse(prize.Substring("Coins_".Length));
		for (int i = 0; i < boosts.Length; i++)
			if (prize == "BoostsAll" || prize == "Boost" + (E_BoostType)i)
				boosts[i]++;
		Assert.Equal(coins, Player.Coins);
		// boosts is indexed by E_BoostType value and compared with the player's counts as a whole
		// array.
		Assert.Equal(boosts, Enumerable.Range(0, boosts.Length).Select(i => Player.GetBoost((E_BoostType)i)).ToArray());
	}

	[Fact]
	public void SpinnerGivesAFreeTicketADayOrSpinsForCoins()
	{
		Assert.DoesNotContain("SpinnerTimer", Guest("show"));
		// A new guest holds one free ticket and sees no wait timer.
		Assert.Equal(1, Player.Tickets);

		int[] boosts = { 1, 1, 1, 1 };
		Assert.Contains("windows: PrizeWindow", Type("click SpinnerButton", "wait 1", "click SpinButton", "wait 1", "click StopButton", "wait 12", "show"));
		AssertPrizeGiven(Config.COINS_START, boosts);
		// The free spin uses the ticket.
		Assert.Equal(0, Player.Tickets);

		int coins = Player.Coins;
		boosts = Enumerable.Range(0, 4).Select(i => Player.GetBoost((E_BoostType)i)).ToArray();
		Assert.Contains("SpinnerTimer: 23ч 59м", Type("click ExitButton", "wait 1", "click SpinCoinsButton", "wait 1", "click StopButton", "wait 12", "show"));
		// A spin for coins costs 20. The timer started by the free spin shows about a day left.
		AssertPrizeGiven(coins - 20, boosts);

		Player.LastDateTickets = DateTime.UtcNow.AddHours(-25).Ticks;
		Assert.Contains("SpinButton", Type("click ExitButton", "wait 1", "click CloseButton", "wait 1", "scene Map", "wait 2", "click SpinnerButton", "wait 1", "show"));
		// With the last ticket date 25 hours back, reopening the map gives a new ticket and the
		// free spin button.
		Assert.Equal(1, Player.Tickets);
	}

	[Fact]
	public void EnergyWindowKeepsTheAdOffAndOpensTheShop()
	{
		Guest();
		Player.Energy = 0;
		// No lives and a refill only just started, so Play can't start the level.
		Player.LastDateEnergy = DateTime.UtcNow.Ticks;
		Assert.Contains("windows: EnergyWindow", Type("click Level1", "wait 1", "click PlayButton", "wait 4", "show"));
		Assert.False(Obj("AdsButton").activeSelf);
		// Only the disabled ad button shows.
		Assert.True(Obj("AdsButtonDisabled").activeSelf);

		Assert.Contains("windows: ShopWindow", Type("click ShopButton", "wait 1", "show"));
		Assert.Contains("windows: EnergyWindow", Type("click CloseButton", "wait 1", "show"));
		Assert.Contains("windows: LevelWindow", Type("click CloseButton", "wait 1", "show"));
		// Closing the shop returns to the energy window and then to the level window, still on the
		// map.
		Assert.Equal(Config.SCENE_MAP_PATH, Host.CurrentScene);
	}

	[Fact]
	public void SettingsSwitchesAreKeptAndLinksOpen()
	{
		string output = Guest("click SettingsButton", "wait 1", "click SoundButton", "click MusicButton", "click NotificationButton");
		// Turning notifications off registers nothing; turning them back on registers for push.
		Assert.DoesNotContain("push: registered", output);
		Assert.False(Settings.Notification);
		Assert.Contains("push: registered", Type("click NotificationButton"));

		output = Type("click SiteButton", "click SocialButton", "click VkgamesButton", "click CloseButton", "wait 1", "scene Map", "wait 2", "click SettingsButton", "wait 1");
		// Each link button prints the URL it opens.
		Assert.Contains("URL: http://studio.example/", output);
		Assert.Contains("URL: https://community.example/game", output);
		Assert.Contains("URL: https://vk.com/vkgames", output);
		Assert.False(Obj("SoundButton").GetComponent<UiCheckbox>().IsChecked);
		Assert.False(Obj("MusicButton").GetComponent<UiCheckbox>().IsChecked);
		Assert.True(Obj("NotificationButton").GetComponent<UiCheckbox>().IsChecked);
		Assert.Equal(0f, AudioManager.Instance.GetVolume(AudioManager.E_AudioChanel.Music));
		// After the scene reload, sound and music stay off, notifications on, and music volume 0.
		// A guest sees no logout button.
		Assert.False(Obj("LogoutButton").activeSelf);
	}

	// Each type of code pays once; a used code is refused.
	[Theory]
	[InlineData("COINS50-1", 50, 0, 0.0)]
	[InlineData("COINS100-2", 100, 0, 0.0)]
	[InlineData("LIVES24H-1", 0, 0, 1.0)]
	[InlineData("LIVES7D-3", 0, 0, 7.0)]
	[InlineData("LIVESFOREVER-1", 0, 0, -1.0)]
	[InlineData("STARTER-2", 30, 1, 1.0)]
	public void PromoCodePaysOnce(string code, int coins, int boosts, double days)
	{
		string[] usePromo = { "type PromoInputField " + code, "click PromoButton", "wait 1", "show" };
		string screen = Guest(new[] { "click SettingsButton", "wait 1" }.Concat(usePromo).ToArray());
		Assert.Contains("Промо-код активирован", screen);
		Assert.Equal(Config.COINS_START + coins, Player.Coins);
		// STARTER adds 30 coins, one find booster and a day of unlimited lives.
		Assert.Equal(Config.BOOST_START + boosts, Player.BoostFind);
		Assert.Equal(days != 0, Player.IsEnergyInfinity);
		// Any code with lives also turns ads off.
		Assert.Equal(days != 0, !Player.IsShowAds);
		if (days > 0)
			Assert.InRange(new DateTime(Player.EndDateEnergyInfinity) - DateTime.UtcNow, TimeSpan.FromDays(days) - TimeSpan.FromMinutes(1), TimeSpan.FromDays(days));
		else
			Assert.Equal(0, Player.EndDateEnergyInfinity);

		long endDate = Player.EndDateEnergyInfinity;
		Assert.Contains("Промо-код недействителен или уже использован", Type(new[] { "click OkButton", "wait 1" }.Concat(usePromo).ToArray()));
		Assert.Equal(Config.COINS_START + coins, Player.Coins);
		// A second use is refused, and neither coins nor the end date change.
		Assert.Equal(endDate, Player.EndDateEnergyInfinity);
	}

	// The rate window opens on the map past level 5 until rated; 4-5 stars open the store page, fewer thank.
	[Theory]
	[InlineData(3, false)]
	[InlineData(4, true)]
	public void RateTheGame(int stars, bool storePage)
	{
		Guest();
		OpenLevelsTo(6);
		// With levels opened to 6, the rate window opens on the map.
		string output = Type("scene Map", "wait 2", "click Star" + stars, "click OkButton", "wait 1", "show");
		if (!storePage)
			Type("click OkButton", "wait 1");
		// 4 stars open the store page; 3 show a thanks window, closed with Ok.
		Assert.Equal(storePage, output.Contains("URL: market://details?id=com.lanvedex.wordica"));
		Assert.Equal(!storePage, output.Contains("Title: Спасибо!"));
		Assert.True(Player.IsRateApp);

		RateWindow.isShowRateApp = false;
		Assert.DoesNotContain("RateWindow", Show());
		// Once the player has rated, the window stays shut even with the flag reset and the map
		// reloaded.
		Assert.DoesNotContain("RateWindow", Type("scene Map", "wait 2", "show"));
	}

	[Theory]
	[InlineData(12, 1)]
	[InlineData(53, 2)]
	[InlineData(54, 3)]
	[InlineData(84, 4)]
	[InlineData(11, 0)]
	public void CartoonsFollowTheirLevels(int level, int cartoon)
	{
		Guest();
		// Marking the game rated keeps the rate window from opening on the map past level 5.
		Player.IsRateApp = true;
		OpenLevelsTo(level);
		WriteOneWordLevel(level);
		Type("scene Map", "wait 2");
		Type(Win(level));
		Type("click MapButton", "wait 2");
		if (cartoon > 0)
		{
			Assert.Equal(Config.SCENE_CARTOON_PATH, Host.CurrentScene);
			Assert.Contains("Cartoon" + cartoon + "Caption", Show());
			// The cartoon plays for its time and then returns to the map; level 11 has no cartoon
			// and goes straight to the map.
			Type("wait 9");
		}
		Assert.Equal(Config.SCENE_MAP_PATH, Host.CurrentScene);
	}
}
