/*
 * Draws a debug in-game panel with Unity's immediate-mode GUI and forwards the player's clicks to
 * the GameController. The GameController pushes score, steps and collected-word updates in through
 * the overridden setters, and those values are kept in fields for drawing. Restart must run first,
 * because OnGUI draws nothing until it has supplied a level. The value of currPage decides which
 * of the play, pause, loss and win pages OnGUI draws in each GUI pass.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestInterface : InterfaceController
{
	[SerializeField] private GameController gameController;
	
	/// <summary>
	/// The page drawn on each OnGUI pass. It is set by the Show methods, by Restart and by the page
	/// buttons.
	/// </summary>
	private E_Page currPage;
	
	private Level level;
	private int score;
	private int steps;
	/// <summary>
	/// Text of the word being collected, formatted as word(score), or empty when no word is shown.
	/// </summary>
	private string collectWord = string.Empty;
	
	void OnGUI()
	{
		// Level stays null until Restart runs, so no panel is drawn before that.
		if (level == null)
			return;
		
		// Keeps a 200-pixel-wide column against the right edge of the screen, at full screen
		// height.
		GUILayout.BeginArea(new Rect(Screen.width - 200, 0, 200, Screen.height));
		GUILayout.Space(20);
		
		switch (currPage)
		{
			case E_Page.Play:
				ShowGamePlayPage();
				break;
			
			case E_Page.Pause:
				ShowGamePausePage();
				break;
			
			case E_Page.Loss:
				ShowGameLossPage();
				break;
			
			case E_Page.Win:
				ShowGameWinPage();
				break;
		}
		
		GUILayout.EndArea();
	}
	
	public override void SetLevelTaskValue(string value) {}
	
	public override void SetScore(int score)
	{
		this.score = score;
	}
	
	public override void SetSteps(int steps)
	{
		this.steps = steps;
	}
	
	public override void Restart(Level level)
	{
		this.level = level;
		score = 0;
		
		// For a Steps rule the counter starts at the rule's stepsLimit, and the play page shows it
		// as steps / limit. This cast assumes that a Steps rule type always comes with a StepsRule
		// instance, or reading stepsLimit fails.
		if (level.rule.RuleType == E_LevelRuleType.Steps)
		{
			StepsRule stepsRule = level.rule as StepsRule;
			steps = stepsRule.stepsLimit;
		}
		else
			steps = 0;
		
		collectWord = string.Empty;
		currPage = E_Page.Play;
	}
	
	public override void ShowPlay()
	{
		currPage = E_Page.Play;
	}
	
	public override void ShowPause()
	{
		currPage = E_Page.Pause;
	}
	
	/// <summary>
	/// The stars and score arguments are not stored. The win page works out the stars again from
	/// the score field.
	/// </summary>
	public override void ShowWin(int stars, int score)
	{
		currPage = E_Page.Win;
	}
	
	public override void ShowLoss()
	{
		currPage = E_Page.Loss;
	}
	
	public override void ShowCollectWord(string word, int score = 0)
	{
		// For example, a word "cat" with score 30 gives "cat(30)".
		collectWord = word + "(" + score + ")";
	}
	
	public override void HideCollectWord()
	{
		collectWord = string.Empty;
	}
	
	public override void SelectBoost(E_BoostType boostType)
	{
		gameController.SelectBoost(boostType);
	}
	
	public override void UnselectBoost() {}
	
	/// <summary>
	/// Maps each game state onto the page of the same name. Any state not listed leaves currPage
	/// unchanged.
	/// </summary>
	private void OnChangeGameState(GameController.E_GameState gameState)
	{
		switch (gameState)
		{
			case GameController.E_GameState.Play:
				currPage = E_Page.Play;
				break;
			
			case GameController.E_GameState.Pause:
				currPage = E_Page.Pause;
				break;
			
			case GameController.E_GameState.Win:
				currPage = E_Page.Win;
				break;
			
			case GameController.E_GameState.Loss:
				currPage = E_Page.Loss;
				break;
		}
	}
	
	private void ShowGamePlayPage()
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Editor"))
		{
			SceneManager.LoadScene("Scenes/EditorScene");
		}
		if (GUILayout.Button("Pause"))
		{
			// The page switches locally before the controller is told, so the pause page shows on
			// the next GUI pass.
			ShowPause();
			gameController.Pause();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("S"))
		{
			SelectBoost(E_BoostType.Swap);
		}
		if (GUILayout.Button("B"))
		{
			SelectBoost(E_BoostType.Break);
		}
		if (GUILayout.Button("R"))
		{
			SelectBoost(E_BoostType.Remove);
		}
		if (GUILayout.Button("F"))
		{
			SelectBoost(E_BoostType.Find);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10);
		// Writes the static debug flag on every pass, so the checkbox both shows and sets the
		// global value.
		Config.IS_DEBUG = GUILayout.Toggle(Config.IS_DEBUG, " Is debug");
		
		GUILayout.Space(10);
		GUILayout.Label("Level #: " + level.index);
		GUILayout.Label("Word select: " + collectWord);
		GUILayout.Label("Score: " + score);
		
		GUILayout.Space(10);
		GUILayout.Label("Score 1 star: " + level.scoreOneStar);
		GUILayout.Label("Score 2 star: " + level.scoreTwoStar);
		GUILayout.Label("Score 3 star: " + level.scoreThreeStar);
		
		GUILayout.Space(10);
		ShowLevelRole();
		
		GUILayout.Space(10);
		ShowLevelTask();
	}
	
	private void ShowGamePausePage()
	{
		GUILayout.Label("GAME PAUSE");
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Editor"))
		{
			SceneManager.LoadScene("Scenes/EditorScene");
		}
		if (GUILayout.Button("Resume"))
		{
			ShowPlay();
			gameController.Resume();
		}
		if (GUILayout.Button("Restart"))
		{
			gameController.Restart();
		}
		GUILayout.EndHorizontal();
	}
	
	private void ShowGameLossPage()
	{
		GUILayout.Label("GAME LOSS");
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Editor"))
		{
			SceneManager.LoadScene("Scenes/EditorScene");
		}
		if (GUILayout.Button("Restart"))
		{
			gameController.Restart();
		}
		GUILayout.EndHorizontal();
	}
	
	private void ShowGameWinPage()
	{
		GUILayout.Label("GAME WIN");
		GUILayout.Label("Score: " + score);
		
		// Checks the thresholds from highest to lowest, so the best one reached wins. With
		// thresholds 100, 200 and 300, a score of 250 shows two stars.
		if (score >= level.scoreThreeStar)
			GUILayout.Label("Stars: ***");
		
		else if (score >= level.scoreTwoStar)
			GUILayout.Label("Stars: **");
		
		else if (score >= level.scoreOneStar)
			GUILayout.Label("Stars: *");
		
		else
			GUILayout.Label("Stars: none");
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Editor"))
		{
			SceneManager.LoadScene("Scenes/EditorScene");
		}
		if (GUILayout.Button("Restart"))
		{
			gameController.Restart();
		}
		GUILayout.EndHorizontal();
	}
	
	private void ShowLevelRole()
	{
		GUILayout.Label("Level rule:");
		GUILayout.Label("Add chips type: " + level.rule.LevelAddChipsType);
		
		switch (level.rule.RuleType)
		{
			case E_LevelRuleType.Steps:
				StepsRule stepsRule = level.rule as StepsRule;
				// Uses the same StepsRule cast assumption as Restart.
				GUILayout.Label("Steps: " + steps + " / " + stepsRule.stepsLimit);
				break;
			
			case E_LevelRuleType.DeadLine:
				GUILayout.Label("Dead Line");
				break;
		}
	}
	
	private void ShowLevelTask()
	{
		GUILayout.Label("Level task:");
		GUILayout.Label(level.task.GetDescription());
	}
}
