/*
 * Plays the Game scene on small hand-written boards and reads the printed screen to check scoring,
 * word rules, tasks, bought steps, rising rows, special chips, long-word bonuses and boosters.
 * Game writes a level with Boards, makes it current and loads the scene. At and Board then parse
 * what Show prints. The booster tests use level 27; ARowStepLevelDropsARowEachMove plays the
 * shipped level 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The Game scene played on level files of the tests' own (indexes without a tutorial), or on shipped level 3.
public class GameplayTests : GameTest
{
	const string R = "? ? ? ? ? ? ?"; // a row of random letters

	/// <summary>
	/// One-star, two-star and three-star thresholds. A three-letter word alone scores 9 and so
	/// earns none, while a won level at 109 points reaches all three.
	/// </summary>
	static readonly int[] Stars = { 10, 20, 30 };

	// A board cell as `show` prints it: a letter with its mark, or a chip's symbol.
	static string At(string screen, int col, int row)
	{
		string[] lines = screen.Substring(screen.IndexOf("board:")).Split('\n');
		return lines[1 + Grid.ROW_COUNT - row].Substring(2 + 3 * col, 2).Trim();
	}

	static string Board(string screen)
	{
		return screen.Substring(screen.IndexOf("board:"));
	}

	string Game(int index, LevelRule rule, LevelTask task, params string[] rows)
	{
		Boards.Write(AssetsFolder, index, rule, task, Stars, rows);
		// The wait lets the scene finish starting before the test types its moves.
		return Play("Game", "wait 2");
	}

	[Theory]
	[InlineData(E_LevelAddChipsType.Regular, 0)]
	[InlineData(E_LevelAddChipsType.None, 3)] // no new letters
	public void AWordOfAdjacentLettersScoresGoesAndIsRefilled(E_LevelAddChipsType add, int holes)
	{
		// к sits at 0,0, о at 1,1 and т at 2,0, so the word needs diagonal steps.
		Game(7, Boards.Steps(5, add), new ChipsRemoveTask { chipsLimit = 10 }, R, R, R, R, R, "? о ? ? ? ? ?", "к ? т ? ? ? ?");
		Type("drag 0,0 1,1"); // "ко": no word
		string screen = Show();
		// A two-letter path makes no word, so nothing scores, no step is spent and К stays in
		// place.
		Assert.Contains("ScoreCount: 0", screen);
		Assert.Contains("StepsCount: 5", screen);
		Assert.Equal("К", At(screen, 0, 0));

		Type("drag 0,0 1,1 1,2 1,1 2,0", "wait 3"); // к о ? back to о, then т: diagonals both ways
		screen = Show();
		// кот scores 9, three letters squared, spends one step and takes 3 of the 10 chips in the
		// task.
		Assert.Contains("ScoreCount: 9", screen);
		Assert.Contains("StepsCount: 4", screen);
		Assert.Contains("Убери 7 фишек", screen);
		// Skip(2) drops the header and the line above the top row, so only grid cells are counted.
		// There are no holes when letters refill, and the word's 3 cells stay empty with None.
		Assert.Equal(holes, string.Join("", Board(screen).Split('\n').Skip(2)).Count(c => c == '.'));
	}

	[Theory]
	[InlineData("к4 о т ? ? ? ?", "0,0 1,0 2,0", "ScoreCount: 0")] // shorter than the letter limit
	[InlineData("с4 л о н ? ? ?", "0,0 1,0 2,0 3,0", "ScoreCount: 16")]
	[InlineData("т к о ? ? ? ?", "0,0 1,0 2,0", "ScoreCount: 0")] // not in the dictionary
	public void AWordMustBeInTheDictionaryAndAsLongAsTheLetterLimits(string bottom, string cells, string score)
	{
		// Only the bottom row is set. A digit after the first letter is its letter limit, so с4
		// accepts the four-letter слон for 16 points, while к4 refuses кот.
		Game(7, Boards.Steps(5), new ChipsRemoveTask { chipsLimit = 10 }, R, R, R, R, R, R, bottom);
		Type("drag " + cells, "wait 3");
		Assert.Contains(score, Show());
	}

	[Fact]
	public void ADoneTaskWinsKeepsTheResultOpensTheNextLevelAndSendsItToTheServer()
	{
		// A guest sign-in comes first, so there is a player whose result can be stored and sent to
		// the server.
		Play("Start", "click GuestButton", "wait 2");
		Boards.Write(AssetsFolder, 7, Boards.Steps(5), new ChipsRemoveTask { chipsLimit = 3 }, Stars, R, R, R, R, R, R, "к о т ? ? ? ?");
		// Level 7 is opened as the map would do before the Game scene is loaded directly.
		LevelManager.SetLevelIsOpen(7, true);
		Type("scene Game", "wait 2", "drag 0,0 1,0 2,0", "wait 12");
		string screen = Show();
		Assert.Contains("windows: WinWindow", screen);
		Assert.Contains("Score: счет: 109", screen); // 9 for the word, 25 for each of the 4 steps left
		// Counts lit stars only where the grandparent holds the WinWindow.
		Assert.Equal(3, Host.FindAll<UiStar>().Count(s => s.IsOn && s.transform.parent.parent.GetComponent<WinWindow>() != null));
		Assert.Equal(3, LevelManager.GetLevelStars(7));
		Assert.Equal(109, LevelManager.GetLevelBestScore(7));
		Assert.True(LevelManager.GetLevelIsOpen(8));
		Assert.Equal(3, Player.Energy); // the life the level took is given back for the first win
		// The result is marked as synced once the server has it.
		Assert.True(LevelManager.GetLevelIsSync(7));
	}

	[Theory]
	[InlineData(200, 300, 400, 0, 0, 3)]
	[InlineData(100, 200, 300, 0, 1, 3)]
	[InlineData(50, 109, 300, 0, 2, 3)]
	[InlineData(10, 20, 109, 0, 3, 3)]
	[InlineData(10, 20, 30, 3, 3, 2)] // won before: the best stays, no life
	public void StarsComeByScoreAndTheBestIsKept(int one, int two, int three, int oldStars, int stars, int energy)
	{
		LevelManager.SetLevelStars(7, oldStars);
		// A level already won gets a best of 500, which 109 can't beat.
		LevelManager.SetLevelBestScore(7, oldStars > 0 ? 500 : 0);
		Boards.Write(AssetsFolder, 7, Boards.Steps(5), new ChipsRemoveTask { chipsLimit = 3 }, new[] { one, two, three },
			R, R, R, R, R, R, "к о т ? ? ? ?");
		Play("Game", "wait 2", "drag 0,0 1,0 2,0", "wait 12");
		// The score of 109 is checked against the thresholds. For example, with 50, 109 and 300 it
		// reaches two stars, because meeting a threshold counts.
		Assert.Equal(stars, LevelManager.GetLevelStars(7));
		Assert.Equal(oldStars > 0 ? 500 : 109, LevelManager.GetLevelBestScore(7));
		// A first win gives back the life the level took, leaving 3. A repeat win leaves 2.
		Assert.Equal(energy, Player.Energy);
	}

	static LevelTask Task(string task)
	{
		// The first word is the task kind, and the numbers follow. words 2 3 means two words of at
		// least 3 letters, find takes a comma list, and any other kind reads a parasite count.
		string[] words = task.Split(' ');
		switch (words[0])
		{
			case "chips": return new ChipsRemoveTask { chipsLimit = int.Parse(words[1]) };
			case "words": return new WordsCollectTask { wordLimit = int.Parse(words[1]), lettersCount = int.Parse(words[2]) };
			case "find": return new WordsFindTask { words = words[1].Split(',') };
			case "steps": return new StepsMakeTask { stepsLimit = int.Parse(words[1]) };
			case "keys": return new AnchorDownTask { anchorLimit = int.Parse(words[1]) };
			default: return new ParasitesRemoveTask { parasiteLimit = int.Parse(words[1]) };
		}
	}

	[Theory]
	[InlineData("chips 10", "Убери 10 фишек / с поля", "Убери 7 фишек / с поля")]
	[InlineData("chips 3", "Убери 3 фишки / с поля", "Задание выполнено!")]
	[InlineData("words 2 3", "Собери 2 слова из / 3 букв и более", "Собери 1 слово из / 3 букв и более")]
	[InlineData("words 2 4", "Собери 2 слова из / 4 букв и более", "Собери 2 слова из / 4 букв и более")]
	[InlineData("find кот,сон", "Найди слова / кот, сон", "Найди слово / сон")]
	[InlineData("steps 6", "Сделай 6 ходов", "Сделай 5 ходов")]
	[InlineData("keys 2", "Спусти 2 ключа", "Спусти 1 ключ")]
	[InlineData("parasites 1", "Очисти 1 зараженную фишку", "Очисти 2 зараженные фишки")]
	public void EachTaskIsCountedAndDescribed(string task, string before, string after)
	{
		// A parasite sits at the top right, a key on the row above the bottom, and кот along the
		// bottom, so one move serves every task. words 2 4 stays unchanged because кот is too
		// short. The parasite count can grow, as 1 becomes 2.
		string screen = Game(7, Boards.Steps(9), Task(task), "? ? ? ? ? ? %", R, R, R, R, "? & ? ? ? ? ?", "к о т ? ? ? ?");
		Assert.Contains("TaskDescription: " + before, Show());
		Type("drag 0,0 1,0 2,0", "wait 4");
		Assert.Contains("TaskDescription: " + after, Show());
	}

	[Fact]
	public void OutOfStepsTheStepsWindowSellsTwoMoreAtAGrowingPriceOrTheLevelIsLost()
	{
		// Three кот rows are stacked, so after each word the letters above fall and the bottom row
		// spells кот again.
		Game(7, Boards.Steps(1), new ChipsRemoveTask { chipsLimit = 30 }, R, R, R, R, "к о т ? ? ? ?", "к о т ? ? ? ?", "к о т ? ? ? ?");
		Type("drag 0,0 1,0 2,0", "wait 4");
		Assert.Contains("Body: Хочешь купить 2 хода за 15 монет?", Show());
		Type("click OkButton", "wait 2");
		string screen = Show();
		Assert.DoesNotContain("StepsWindow", screen);
		Assert.Contains("StepsCount: 2", screen);
		// The first two steps cost 15 coins, leaving 5.
		Assert.Equal(5, Player.Coins);

		Type("drag 0,0 1,0 2,0", "wait 4", "drag 0,0 1,0 2,0", "wait 4");
		// The second purchase of two steps costs 30, double the first.
		Assert.Contains("Body: Хочешь купить 2 хода за 30 монет?", Show());
		Type("click OkButton", "wait 1");
		Assert.Contains("windows: ShopWindow", Show()); // 5 coins are not enough
		Type("click CloseButton", "wait 1", "click CancelButton", "wait 2");
		Assert.Contains("windows: LossWindow", Show());
		// Closing the shop returns to the steps window; Cancel there loses the level and takes no
		// coins.
		Assert.Equal(5, Player.Coins);
	}

	[Fact]
	public void ARowStepLevelDropsARowEachMove()
	{
		LevelManager.CurrLevelIndex = 3; // shipped: dead line, a row each move, make 3 moves
		Play("Game", "wait 2", "drag 0,2 1,2 2,2", "wait 3");
		string screen = Show();
		Assert.Contains("Сделай 2 хода", screen);
		// The count starts at 21 letters. The word takes 3, and the move adds a row of 7.
		Assert.Equal(21 - 3 + 7, Board(screen).Count(c => c >= 'А' && c <= 'Я'));
	}

	[Fact]
	public void AChipPastTheTopRowOpensTheRowsWindowThatRemovesTheTwoTopRows()
	{
		// The dead line with RowStep adds a row on each move. The 9-move task keeps the level
		// going after one word.
		Game(7, Boards.DeadLine(E_LevelAddChipsType.RowStep), new StepsMakeTask { stepsLimit = 9 }, R, R, R, R, R, R, "к о т ? ? ? ?");
		Type("drag 0,0 1,0 2,0", "wait 4");
		string screen = Show();
		Assert.Contains("Body: Хочешь убрать 2 верхних ряда / за 15 монет?", screen);
		// Row 7 is the printed line above the top row; it holds a chip once the move has pushed
		// the board up.
		Assert.NotEqual(".", At(screen, 6, 7));
		Type("click OkButton", "wait 3");
		screen = Show();
		Assert.DoesNotContain("RowsWindow", screen);
		Assert.Equal(5, Player.Coins);
		for (int col = 0; col < Grid.COL_COUNT; col++)
		{
			Assert.Equal(".", At(screen, col, 7));
			Assert.Equal(".", At(screen, col, 6));
		}
		// The two top lines are emptied, and the row below them keeps its chips.
		Assert.NotEqual(".", At(screen, 0, 5));
	}

	[Fact]
	public void ChainsIceBoxesFixedChipsAndParasitesKeepTheirRules()
	{
		// The word к о т is on the bottom row with a parasite beside к and a box beside т. Above к
		// is a chained а, with an iced с above it. Above о is a fixed X, and the о and н on the
		// third row stay put.
		Game(7, Boards.Steps(9), new ChipsRemoveTask { chipsLimit = 30 }, R, R, R, R, "? с~ о н ? ? ?", "? а^ X ? ? ? ?", "% к о т # ? ?");
		Type("drag 1,0 2,0 3,0", "wait 4");
		string screen = Show();
		Assert.Contains("Убери 26 фишек", screen); // the word and the parasite beside it
		Assert.DoesNotContain("%", Board(screen));
		Assert.Equal("А", At(screen, 1, 0)); // unchained, fallen
		Assert.Equal("С~", At(screen, 1, 1));
		Assert.Equal("X", At(screen, 2, 1)); // fixed: stays, nothing falls through it
		// The о under X is gone and nothing falls into its place.
		Assert.Equal(".", At(screen, 2, 0));
		Assert.Equal("#", At(screen, 4, 0)); // a box beside a word stays

		// с at 1,1, the о held above X at 2,2, and the н fallen to 3,1 make a second word, for 9 +
		// 9 = 18 points. The task drops only by 2 because the iced С stays.
		Type("drag 1,1 2,2 3,1", "wait 4"); // с о н: the iced letter loses its ice and stays
		screen = Show();
		Assert.Contains("ScoreCount: 18", screen);
		Assert.Contains("Убери 24 фишек", screen);
		Assert.Equal("С", At(screen, 1, 1));
	}

	[Theory]
	[InlineData("с л о н ? ? ?", E_LevelAddChipsType.Regular, "")]
	[InlineData("а к т е р ? ?", E_LevelAddChipsType.Regular, "@")]
	[InlineData("а л ь б о м ?", E_LevelAddChipsType.Regular, "=")]
	[InlineData("а в т о б у с", E_LevelAddChipsType.Regular, "*")]
	[InlineData("а к т е р ? ?", E_LevelAddChipsType.RowStep, "")]
	public void ALongWordLeavesABonusByItsLength(string bottom, E_LevelAddChipsType add, string bonus)
	{
		Game(7, Boards.Steps(9, add), new ChipsRemoveTask { chipsLimit = 30 }, R, R, R, R, R, R, bottom);
		int length = bottom.Count(char.IsLetter);
		Type("drag " + string.Join(" ", Enumerable.Range(0, length).Select(c => c + ",0")), "wait 4");
		string screen = Show();
		// Score is length squared: 4 letters score 16 with no bonus, 5 leave @, 6 leave = and 7
		// leave *. RowStep levels leave none.
		Assert.Contains("ScoreCount: " + length * length, screen);
		Assert.Equal(bonus, new string(Board(screen).Where(c => "@=*".IndexOf(c) >= 0).ToArray()));
		if (bonus != "")
			Assert.Equal(bonus, At(screen, length - 1, 0));
	}

	[Theory]
	[InlineData("@", "Убери 21 фишек")] // itself and the 8 around
	[InlineData("=", "Убери 23 фишек")] // its row
	public void SelectingABonusFiresIt(string bonus, string task)
	{
		// The bonus sits at 3,3, away from the edges, so the bomb's 3 by 3 square is whole. That
		// removes 9 chips, 30 to 21, and a row removes 7, 30 to 23.
		Game(7, Boards.Steps(9), new ChipsRemoveTask { chipsLimit = 30 }, R, R, R, "? ? ? " + bonus + " ? ? ?", R, R, R);
		Type("tap 3,3", "wait 4");
		string screen = Show();
		Assert.Contains(task, screen);
		Assert.Contains("StepsCount: 9", screen); // not a move
		Assert.DoesNotContain(bonus, Board(screen));
	}

	[Fact]
	public void EachBoosterSpendsOneAndNoneLeftOpensTheShop()
	{
		// The chained а at 0,1 has degree 2, and the bottom row reads к т о with a box after it.
		Game(27, Boards.Steps(9), new ChipsRemoveTask { chipsLimit = 30 }, R, R, R, R, R, "а^2 ? ? ? ? ? ?", "к т о # ? ? ?");
		// Swap exchanges т and о, so the bottom row reads к о т.
		Type("click BoostSwap", "tap 1,0", "tap 2,0", "wait 2");
		string screen = Show();
		Assert.Equal("О", At(screen, 1, 0));
		Assert.Equal("Т", At(screen, 2, 0));
		Type("click BoostBreak", "tap 5,5", "wait 2");
		// After Break the chained а still shows one chain of its two.
		Assert.Equal("А^", At(Show(), 0, 1)); // one degree of two
		Type("click BoostRemove", "tap 3,0", "wait 2");
		Assert.NotEqual("#", At(Show(), 3, 0));
		Type("click BoostFind", "tap 5,5", "wait 2");
		screen = Show();
		Assert.Contains("WordText: КАКТУС", screen);
		foreach (string boost in new[] { "Swap", "Break", "Remove", "Find" })
			Assert.Contains("Boost" + boost + "Count: 0", screen);
		Assert.Contains("StepsCount: 9", screen);

		Type("click BoostRemove", "wait 1");
		// Remove with none left opens the shop instead.
		Assert.Contains("windows: ShopWindow", Show());
	}

	[Theory]
	[InlineData("X", "BoostRemoveCount: 1", "Убери 30 фишек")] // a fixed chip can't be removed
	[InlineData("а^3", "BoostRemoveCount: 0", "Убери 29 фишек")] // all its chains at once
	[InlineData("@", "BoostRemoveCount: 0", "Убери 21 фишек")] // a bonus fires
	public void RemoveTakesAnyChipButAFixedOne(string chip, string count, string task)
	{
		Game(27, Boards.Steps(9), new ChipsRemoveTask { chipsLimit = 30 }, R, R, R, "? ? ? " + chip + " ? ? ?", R, R, R);
		// The same layout as the bonus test, with the chip under test at 3,3.
		Type("click BoostRemove", "tap 3,3", "wait 3");
		string screen = Show();
		Assert.Contains(count, screen);
		Assert.Contains(task, screen);
	}

	[Theory]
	[InlineData("ъ ъ ъ ъ ъ ъ ъ", "OkButton", "Слово не найдено, бустер не использован", "BoostFindCount: 1")]
	[InlineData("к о т ъ ъ ъ ъ", "CancelButton", "Найдено слово из 3 букв, продолжить?", "BoostFindCount: 1")]
	[InlineData("к о т ъ ъ ъ ъ", "OkButton", "Найдено слово из 3 букв, продолжить?", "WordText: ТОК")]
	[InlineData("а к т е р ъ ъ", null, null, "WordText: АКТЕР")]
	public void FindSaysWhenThereIsNoWordAndAsksBeforeAShortOne(string bottom, string button, string message, string result)
	{
		const string B = "ъ ъ ъ ъ ъ ъ ъ";
		// Every other cell is ъ and no letters are added, so the bottom row alone decides what
		// Find can show.
		Game(27, Boards.Steps(9, E_LevelAddChipsType.None), new ChipsRemoveTask { chipsLimit = 30 }, B, B, B, B, B, B, bottom);
		Type("click BoostFind", "tap 3,3", "wait 1");
		string screen = Show();
		if (message != null)
		{
			Assert.Contains("Message: " + message, screen);
			Type("click " + button, "wait 2");
		}
		screen = Type("drag 4,4 5,4", "show"); // a swipe that makes no word shows the found word again
		Assert.DoesNotContain("MessageWindow", screen);
		Assert.DoesNotContain("BoostFindDescriptionText", screen);
		Assert.Contains(result, screen);
		// Once a word is shown the booster is spent. When Find is refused or finds nothing, the
		// count stays 1 and no word text appears.
		if (result.StartsWith("WordText"))
			Assert.Contains("BoostFindCount: 0", screen);
		else
			Assert.DoesNotContain("WordText", screen);
	}

	[Fact]
	public void RestartForgetsTheWordFindShowed()
	{
		const string B = "ъ ъ ъ ъ ъ ъ ъ";
		Game(27, Boards.Steps(9, E_LevelAddChipsType.None), new ChipsRemoveTask { chipsLimit = 30 }, B, B, B, B, B, "к ъ ъ ъ ъ ъ ъ", "# о т ъ ъ ъ ъ");
		// Removing the box at 0,0 lets к fall beside о and т, so Find shows ТОК.
		Type("click BoostRemove", "tap 0,0", "wait 3", "click BoostFind", "tap 3,3", "wait 1", "click OkButton", "wait 2");
		Assert.Contains("WordText: ТОК", Show());
		Type("click PauseButton", "wait 1", "click RestartButton", "wait 1", "click OkButton", "wait 2", "drag 1,0 2,0", "wait 1");
		string screen = Show();
		Assert.Equal("#", At(screen, 0, 0));
		// After the restart the box is back at 0,0. The failed swipe, which would show a found
		// word again, shows none.
		Assert.DoesNotContain("WordText", screen);
	}
}
