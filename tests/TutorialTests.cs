using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	// The letter (and mark) printed by `show` at board cell (col, row).
	public static string Cell(string screen, int col, int row)
	{
		// After the "board:" line the next line carries no cells, and the top row comes first. So
		// row 6 is lines[2] and row 0 is lines[8].
		string[] lines = screen.Substring(screen.IndexOf("board:")).Split('\n');
		// Cells are 3 characters wide after a 2-character margin. For example, column 2 is
		// characters 8 to 10.
		return lines[8 - row].Substring(2 + 3 * col, 3).Trim();
	}

	void OpenLevel(int index)
	{
		Play("Start", "click GuestButton", "wait 2");
		// Set after the map has loaded and before the click, so the level's button opens this
		// level.
		LevelManager.SetLevelIsOpen(index, true);
		Type("click Level" + index, "wait 1", "click PlayButton");
	}

	[Fact]
	public void Level1TutorialRunsThroughToTheWin()
	{
		string map = Play("Start", "click GuestButton", "wait 2", "click Level1", "wait 1", "click PlayButton", "wait 4");
		Assert.Contains("Проведи пальцем", Show());
		Type("wait 3", "drag 1,3 2,3 3,3 4,3 5,3", "wait 5");
		Assert.Contains("Буквы можно собирать по диагонали", Show());
		Type("wait 4");
		Type("drag 1,3 2,3 3,3 4,3 5,2", "wait 9", "drag 2,3 3,3 4,3", "wait 8", "key Space", "wait 6",
			"drag 2,3 3,3 3,4 4,3 3,2", "wait 12");
		string screen = Show();
		Assert.Contains("WinWindow", screen);
		Assert.Contains("Задание выполнено!", screen);
		Assert.Equal(3, LevelManager.GetLevelStars(1));
		Assert.True(LevelManager.GetLevelIsOpen(2));
	}

	// Level 5's tutorial: the hand points at the only open booster, Swap; the guide's button steps swap О and А
	// with a booster the tutorial gives, then КОМНАТА wins the level.
	[Fact]
	public void Level5TutorialSwapsWithItsOwnBoosterThenIsWon()
	{
		OpenLevel(5);
		Type("wait 3");
		string screen = Show();
		Assert.Contains("бустер “Заменить”", screen);
		Type("wait 3");
		Assert.Contains("BoostSwap, BoostBreak (off), BoostRemove (off), BoostFind (off)", Show());
		Pointer pointer = Host.FindAll<Pointer>()[0];
		Assert.True(pointer.gameObject.activeSelf);
		Assert.Equal(-194f, pointer.transform.position.x);
		Type("click TutorialButton", "wait 5", "click TutorialButton", "wait 5", "click TutorialButton", "wait 6");
		screen = Show();
		Assert.Equal("А", Cell(screen, 2, 3));
		Assert.Equal("О", Cell(screen, 4, 2));
		Assert.Equal(1, Player.BoostSwap);
		Type("drag 1,3 2,2 3,2 4,3 4,4 3,3 2,3", "wait 20");
		Assert.Contains("WinWindow", Show());
		Assert.True(LevelManager.GetLevelIsOpen(6));
	}

	// The other shipped levels from the map: each tutorial (2: point, 4: ПАРА then ЛАМПА, 6: ПОЛКА's bomb on a
	// Regular level; 3 has none: DeadLine, RowStep, StepsMake) runs through to play and the level is won.
	[Theory]
	[InlineData(2, "wait 6", "key Space", "wait 6", "drag 1,5 2,5 3,5", "wait 2", "drag 3,3 4,3 5,3", "wait 2", "drag 0,1 1,1 2,1")]
	[InlineData(3, "wait 2", "drag 0,2 1,2 2,2", "wait 3", "drag 4,2 5,2 6,2", "wait 3", "drag 0,1 1,1 2,1")]
	[InlineData(4, "wait 6", "key Space", "wait 6", "drag 2,4 2,3 3,3 4,3", "wait 3", "drag 0,3 1,3 2,3 3,3 4,3")]
	[InlineData(6, "wait 6", "drag 1,5 2,5 2,4 2,3 3,3", "wait 7", "tap 3,3", "wait 4", "drag 5,5 5,4 5,3 4,2 3,1 3,2")]
	public void ShippedLevelIsWonThroughItsTutorial(int index, params string[] moves)
	{
		OpenLevel(index);
		Type(moves);
		Type("wait 20");
		Assert.Contains("WinWindow", Show());
		Assert.True(LevelManager.GetLevelStars(index) > 0);
		Assert.True(LevelManager.GetLevelIsOpen(index + 1));
	}

	// The booster tutorials of the shipped levels 21, 22 and 26: the guide gives Find, Remove or Break, the hand's
	// button uses it on the level's own board (САМОЛЕТ found, the box over the key removed, a chain of each lock
	// broken), and the booster stays open with the player's own one left.
	[Theory]
	[InlineData(21, 0, "BoostSwap, BoostBreak (off), BoostRemove (off), BoostFind,")]
	[InlineData(22, 0, "BoostSwap, BoostBreak (off), BoostRemove, BoostFind,")]
	[InlineData(26, 6, "BoostSwap, BoostBreak, BoostRemove, BoostFind,")]
	public void BoosterTutorialUsesTheGivenBoosterOnTheShippedLevel(int index, int wait, string boosts)
	{
		OpenLevel(index);
		Type("wait 6", "click TutorialButton", "wait 4", "click TutorialButton", "wait " + (3 + wait));
		string screen = Show();
		Assert.Contains("Теперь", screen);
		// Each level's booster leaves its own trace on the board.
		if (index == 21)
			Assert.Contains("WordText: САМОЛЕТ", screen);
		if (index == 22)
		{
			Assert.Equal("&", Cell(screen, 3, 5));
			Assert.NotEqual("#", Cell(screen, 3, 4));
		}
		if (index == 26)
			Assert.Equal(new[] { "^", "~", "" }, new[] { Cell(screen, 1, 5), Cell(screen, 2, 3), Cell(screen, 1, 1) }.Select(c => c.Substring(1)));
		// All four counts are 1 while the tutorial is still running.
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Player.BoostSwap, Player.BoostBreak, Player.BoostRemove, Player.BoostFind });
		Type("wait 4");
		Assert.Contains(boosts, Show());
	}

	[Fact]
	public void PauseResumesRestartsForALifeAndGoesBackToTheMap()
	{
		OpenLevel(3);
		Type("wait 2", "drag 0,2 1,2 2,2", "wait 3", "click PauseButton", "wait 1");
		Assert.Contains("windows: PauseWindow", Show());
		Type("click ResumeButton", "wait 1", "drag 4,2 5,2 6,2", "wait 3");
		Assert.Contains("Сделай 1 ход,", Show());
		// Captured before the restart, so the cost of one life is measured from this value.
		int energy = Player.Energy;
		Type("click PauseButton", "wait 1", "click RestartButton", "wait 1");
		Assert.Contains("У тебя потратится одна жизнь!", Show());
		Type("click OkButton", "wait 2");
		Assert.Contains("Сделай 3 хода", Show());
		Assert.Equal(energy - 1, Player.Energy);
		Type("click PauseButton", "wait 1", "click MapButton", "wait 1");
		Assert.Contains("Весь прогресс уровня будет потерян!", Show());
		Type("click OkButton", "wait 3");
		Assert.Contains("scene: Scenes/MapScene", Show());
	}

	[Fact]
	public void PauseRestartWithNoLifeLeftOpensTheEnergyWindow()
	{
		Play("Start", "click GuestButton", "wait 2");
		LevelManager.SetLevelIsOpen(3, true);
		// Playing the level spends this last life. Backdating the timer to now keeps it from
		// refilling before the restart asks for another.
		Player.Energy = 1;
		Player.LastDateEnergy = System.DateTime.UtcNow.Ticks;
		Type("click Level3", "wait 1", "click PlayButton", "wait 2", "click PauseButton", "wait 1", "click RestartButton", "wait 1");
		Assert.Contains("windows: EnergyWindow", Show());
		Type("click CloseButton", "wait 1");
		Assert.Contains("windows: PauseWindow", Show());
		Assert.Equal(0, Player.Energy);
	}

	// ЯКОРЬ and ЛОДКА on a level of the test's own: each shows the hidden-word panel; the map then reveals ЯКОРЬ
	// with its scroll (ЛОДКА has no place on the map).
	[Fact]
	public void HiddenWordShowsItsPanelAndTheMapRevealsIt()
	{
		Level level = new Level { index = 3, rule = new StepsRule { stepsLimit = 10 }, task = new StepsMakeTask { stepsLimit = 5 } };
		// Rows are listed top first and indexed as rows[6 - row]. So якорь lands on row 4 and
		// лодка on row 2, matching the drags below.
		string[] rows = { "???????", "???????", "якорь??", "???????", "лодка??", "???????", "???????" };
		for (int col = 0; col < 7; col++)
			for (int row = 0; row < 7; row++)
				level.chips[col, row] = new LetterChipBase { letterId = "абвгдежзийклмнопрстуфхцчшщъыьэюя".IndexOf(rows[6 - row][col]) };
		// This overwrites level 3 in the test's assets folder, so OpenLevel(3) plays this board
		// instead of the shipped one.
		FileManager.Serialize(level, Path.Combine(AssetsFolder, "Resources/Levels/3.bytes"));
		OpenLevel(3);
		Type("wait 2", "drag 0,4 1,4 2,4 3,4 4,4", "wait 1");
		Assert.Contains("HiddenWord: ЯКОРЬ", Show());
		Type("wait 4", "drag 0,2 1,2 2,2 3,2 4,2", "wait 1");
		Assert.Contains("HiddenWord: ЛОДКА", Show());
		// Only ЯКОРЬ is queued for the map. ЛОДКА is only marked as found.
		Assert.Equal(new[] { "якорь" }, HiddenManager.Instance.foundWords);
		Assert.True(HiddenManager.Instance.GetStatus("лодка"));
		Type("wait 4", "click PauseButton", "wait 1", "click MapButton", "wait 1", "click OkButton", "wait 1");
		// The reveal is not shown on arrival. After it plays, the queue is emptied.
		Assert.DoesNotContain("HiddenWord_якорь", Show());
		Type("wait 3");
		Assert.Contains("HiddenWord_якорь: ЯКОРЬ", Show());
		Assert.Empty(HiddenManager.Instance.foundWords);
	}
}
