using System.IO;

// Level files for the tests, written with the game's FileManager into the test's own Assets folder.
public static class Boards
{
	// Rows top first, 7 cells each: a letter (`?` a random one) with an optional mark (`~` frozen, `^` chained, a digit:
	// the letter limit; a digit after `~`/`^` is the degree), `@` bomb, `=` row, `*` firework, `#` box, `&` key,
	// `X` fixed, `%` parasite, `.` empty.
	public static void Write(string assetsFolder, int index, LevelRule rule, LevelTask task, int[] stars, params string[] rows)
	{
		Level level = new Level { index = index, rule = rule, task = task };
		level.scoreOneStar = stars[0];
		level.scoreTwoStar = stars[1];
		level.scoreThreeStar = stars[2];
		for (int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(' ');
			for (int col = 0; col < cells.Length; col++)
				level.chips[col, Grid.ROW_COUNT - 1 - r] = Chip(cells[col]);
		}
		string folder = Path.Combine(assetsFolder, "Resources", "Levels");
		Directory.CreateDirectory(folder);
		// Saved as Levels/<index>.bytes, which Resources.Load finds through its ".bytes"
		// extension.
		FileManager.Serialize(level, Path.Combine(folder, index + ".bytes"));
		LevelManager.CurrLevelIndex = index;
	}

	public static StepsRule Steps(int limit, E_LevelAddChipsType add = E_LevelAddChipsType.Regular)
	{
		return new StepsRule { stepsLimit = limit, LevelAddChipsType = add };
	}

	public static DeadLineRule DeadLine(E_LevelAddChipsType add)
	{
		return new DeadLineRule { LevelAddChipsType = add };
	}

	static ChipBase Chip(string cell)
	{
		switch (cell[0])
		{
			case '.': return null;
			case '#': return new BlockChipBase();
			case '&': return new AnchorChipBase();
			case 'X': return new FixedChipBase();
			case '%': return new ParasiteChipBase();
			case '@': return new BonusChipBase { bonusType = E_BonusType.Bomb };
			case '=': return new BonusChipBase { bonusType = E_BonusType.Row };
			case '*': return new BonusChipBase { bonusType = E_BonusType.Firework };
		}
		// The id is the offset from Cyrillic "а": "к" - "а" = 10. "?" gives -1, a random letter.
		LetterChipBase letter = new LetterChipBase { letterId = cell[0] == '?' ? -1 : cell[0] - 'а' };
		// A mark without a digit means degree 1: "с~" is frozen once, "а^3" is locked three times.
		// A digit straight after the letter is the limit: "к4" gives 4.
		int degree = cell.Length > 2 ? cell[2] - '0' : 1;
		if (cell.Length > 1 && cell[1] == '~')
			letter.freezeDegree = degree;
		else if (cell.Length > 1 && cell[1] == '^')
			letter.lockedDegree = degree;
		else if (cell.Length > 1)
			letter.letterLimit = cell[1] - '0';
		return letter;
	}
}
