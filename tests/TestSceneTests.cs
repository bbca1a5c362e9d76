using Xunit;

public class TestSceneTests : GameTest
{
	// The editor plays shipped level 3 in the test scene; the IMGUI panel drives it to the win and back.
	[Fact]
	public void DebugPanelPlaysTheEditorsLevelToTheWin()
	{
		Play("Editor", "wait 1", "type Level #: 3", "gui Load", "gui Play", "wait 1");
		string screen = Show();
		Assert.Contains("scene: Scenes/TestScene", screen);
		Assert.Contains("[Label] Level #: 3", screen);
		Assert.Contains("[Label] Add chips type: RowStep", screen);
		Assert.Contains("[Label] Dead Line", screen);
		Type("gui Is debug");
		Assert.True(Config.IS_DEBUG);
		// Tapping two neighbouring cells swaps their letters, so О and С trade places.
		Type("gui S", "tap 0,2", "tap 1,2", "wait 2");
		screen = Show();
		Assert.Equal("О", TutorialTests.Cell(screen, 0, 2));
		Assert.Equal("С", TutorialTests.Cell(screen, 1, 2));
		Assert.Equal(0, Player.BoostSwap);
		Type("gui Pause");
		Assert.Contains("[Label] GAME PAUSE", Show());
		Type("gui Restart", "wait 1");
		// Restart reloads the level's own board, which puts С back in its first cell.
		Assert.Equal("С", TutorialTests.Cell(Show(), 0, 2));
		// These are the moves that win shipped level 3 in the tutorial tests.
		Type("gui Pause", "gui Resume", "drag 0,2 1,2 2,2", "wait 3", "drag 4,2 5,2 6,2", "wait 3", "drag 0,1 1,1 2,1", "wait 8");
		screen = Show();
		Assert.Contains("[Label] GAME WIN", screen);
		Assert.Contains("[Label] Score: 27", screen);
		Assert.Contains("[Label] Stars: *", screen);
		Type("gui Editor", "wait 1");
		Assert.Contains("scene: Scenes/EditorScene", Show());
	}

	// Level 2 cut to one step by the editor: a word that doesn't finish the task loses it; Restart plays again.
	[Fact]
	public void DebugPanelShowsTheLossAndRestarts()
	{
		// The step limit typed after Load overrides the loaded level's own limit.
		Play("Editor", "wait 1", "type Level #: 2", "gui Load", "type Steps limit: 1", "gui Play", "wait 1");
		Assert.Contains("[Label] Steps: 1 / 1", Show());
		Type("drag 1,5 2,5 3,5", "wait 3");
		Assert.Contains("[Label] GAME LOSS", Show());
		Type("gui Restart", "wait 1");
		string screen = Show();
		Assert.Contains("[Label] Steps: 1 / 1", screen);
		Assert.Contains("[Label] Score: 0", screen);
	}
}
