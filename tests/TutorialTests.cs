using Xunit;

public class TutorialTests : GameTest
{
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
}
