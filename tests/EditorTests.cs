/*
 * Drives the level editor scene through typed commands and checks the level it builds. One test
 * makes, saves, reloads, plays, uploads and downloads a level. Another checks how the degree
 * brushes cycle. A third checks that each brush changes only its own part of a chip. Letter reads
 * the level from the first EditorController the host finds, so the assertions see chip data rather
 * than the printed board.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
	static LetterChipBase Letter(int col, int row)
	{
		// Column and row are board coordinates with row 0 at the bottom, as Boards writes them;
		// the result is null when the cell holds no letter chip.
		return Host.FindAll<EditorController>()[0].GetLevel().chips[col, row] as LetterChipBase;
	}

	[Fact]
	public void EditorMakesSavesLoadsPlaysUploadsAndDownloadsALevel()
	{
		// a cleared number field reads as 0 and keeps the panel drawn
		Play("Editor", "type Level #:", "type Level #: 9", "type Score 1 star: 10", "type Score 3 star: 30", "type Steps limit: 12",
			"gui None", "gui Regular", "gui Chips remove", "gui Words find", "type Words find дом", "gui Add word", "type - лодка",
			"gui р", "tap 0,0", "gui ∧³", "tap 0,0", "tap 0,0", "key т", "tap 1,0", "gui ☒", "tap 1,0", "gui B", "gui Firework",
			"tap 2,0", "key AnchorChip", "tap 3,6", "key FixedChip", "tap 4,0", "key ParasideChip", "tap 5,0", "gui Save");
		// The whole printed editor screen is kept, so the Equal after reloading level 9 fails if
		// any field or cell is not restored exactly.
		string saved = Show();
		Assert.Contains("[TextField] - = лодка", saved);
		Assert.Contains("  .  .  .  &  .  .  . \n", saved.Replace("\r", ""));
		// Р5 comes from placing р and then tapping it twice with ∧³, which sets the limit to 4 and
		// then 5; Т^ is т tapped once with ☒, which gives lock degree 1.
		Assert.Contains("  Р5 Т^ *  .  X  %  . \n", saved.Replace("\r", ""));

		Type("gui New");
		Assert.Contains("[TextField] Level #: = 85", Show());
		Type("gui 9");
		// Pressing the button labelled 9 loads the saved level back into the editor.
		Assert.Equal(saved, Show());

		Type("gui Play", "wait 1");
		Assert.Contains("[Label] Level #: 9", Show());
		Type("gui Editor", "wait 1", "gui Upload");
		// With the local file deleted, only the download can bring 9.bytes back, so the
		// File.Exists below shows the server copy was fetched.
		File.Delete(AssetsFolder + "/Resources/Levels/9.bytes");
		Type("gui Download levels");
		string list = Show();
		Assert.Contains("[Button] 9 (green)", list);
		Assert.Contains("[Button] 1 (red)", list);
		Assert.True(File.Exists(AssetsFolder + "/Resources/Levels/9.bytes"));
	}

	// The 999 brushes step a letter's limit, freeze or lock through its range and back to none.
	[Theory]
	[InlineData("∧³", 0, new[] { 4, 5, 6, 0, 4 })]
	[InlineData("❄", 1, new[] { 1, 2, 3, 4, 0 })]
	[InlineData("☒", 2, new[] { 1, 2, 3, 4, 0 })]
	public void DegreeBrushStepsThroughItsRangeAndBackToNone(string brush, int layer, int[] steps)
	{
		Play("Editor", "gui к", "tap 3,3", "gui " + brush);
		foreach (int expected in steps)
		{
			Type("tap 3,3");
			LetterChipBase chip = Letter(3, 3);
			// The layer picks which field the brush drives: 0 the letter limit, 1 the freeze
			// degree, 2 the lock degree.
			Assert.Equal(expected, new[] { chip.letterLimit, chip.freezeDegree, chip.lockedDegree }[layer]);
			// Each step must keep the letter; 10 is к counted from а, as Boards does.
			Assert.Equal(10, chip.letterId);
		}
	}

	[Fact]
	public void BrushesChangeOnlyWhatTheyStandFor()
	{
		Play("Editor", "gui д", "tap 0,0", "tap 5,0", "gui ☒", "tap 0,0", "tap 5,0", "tap 2,0", "key FixedChip", "tap 1,0",
			"tap 3,0", "tap 4,0", "key LetterChip", "tap 0,0", "tap 1,0", "gui м", "tap 5,0", "key NullChip", "tap 3,0");
		// Traced: both д get a lock, and the ☒ tap on the empty 2,0 adds nothing. X goes to 1,0,
		// 3,0 and 4,0. The letter brush turns 0,0 into ? but keeps the lock, and turns the X at
		// 1,0 into a plain ?. м keeps the lock at 5,0, and NullChip empties 3,0.
		Assert.Contains("  ?^ ?  .  .  X  М^ . \n", Show().Replace("\r", ""));
	}
}
