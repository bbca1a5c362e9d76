/*
 * Drives the in-game UI for one level. It forwards score, steps and task text to the HUD widgets,
 * and opens the pause, win, loss, energy, shop and continue windows in response to game events and
 * button clicks. Each window reports back through handlers attached just before its Show call, and
 * those handlers call GameController to resume, restart, continue or lose the level. Restart must
 * run before the windows are used, because it stores the level that ShowWin and ShowAds read and
 * resets continueDegree, the price multiplier shared by the steps and rows continue offers. Level
 * progress is reported to Unity Analytics as restart, win, loss and continue events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class GameInterface : InterfaceController
{
	[SerializeField]
	private GameController gameController;

	[SerializeField]
	private Canvas canvas;

	[SerializeField]
	private UiSteps uiSteps;

	[SerializeField]
	private UiTask uiTask;

	[SerializeField]
	private UiWord uiWord;

	[SerializeField]
	private UiScore uiScore;

	[SerializeField]
	private UiBoostPanel uiBoostPanel;

	[SerializeField]
	private UiHiddenPannel uiHiddenPannel;

	[SerializeField]
	private SpriteRenderer bgSpriteRenderer;

	[SerializeField]
	private SpriteRenderer lineSpriteRenderer;

	[SerializeField]
	private PauseWindow pauseWindow;

	[SerializeField]
	private WinWindow winWindow;

	[SerializeField]
	private LossWindow lossWindow;

	[SerializeField]
	private StepsWindow stepsWindow;

	[SerializeField]
	private RowsWindow rowsWindow;

	private Level level;

	/// <summary>
	/// Multiplier on the coin price of continuing after steps or rows run out. It starts at 1, is
	/// reset by Restart and rises by one after each paid continue. With a base price P, the first
	/// continue costs P, the second 2P and the third 3P, whichever window offers it.
	/// </summary>
	private int continueDegree = 1;

	private void Start()
	{
		// Picks one game music track at random. Random.Range with int bounds excludes the upper
		// bound, so any index from 0 to Length-1 can come out.
		AudioManager.Instance.PlayMusic(Config.MUSIC_GAME[Random.Range(0, Config.MUSIC_GAME.Length)], true, 0f);
	}

	public override void SetLevelTaskValue(string value)
	{
		uiTask.SetDescription(value);
	}

	public override void SetScore(int score)
	{
		uiScore.SetScore(score);
	}

	public override void SetSteps(int steps)
	{
		uiSteps.Steps = steps;
	}

	public override void Restart(Level level)
	{
		// The restart event is logged only when a level was already stored, so the first Restart
		// call in the scene sends nothing.
		if (this.level != null)
		{
			Analytics.CustomEvent("level", new Dictionary<string, object>
			{
				{ "levelId", "level_" + LevelManager.CurrLevelIndex },
				{ "action", "restart" }
			});
		}
		this.level = level;
		continueDegree = 1;
		// Starting a level spends one energy unless the player has infinite energy.
		if (!Player.IsEnergyInfinity)
		{
			Player.RemovEnregy();
		}
		// The bonus display is shown only for levels whose rule adds chips of some type.
		uiWord.SetShowBonus(this.level.rule.LevelAddChipsType != E_LevelAddChipsType.None);
		uiTask.Restart(this.level.task);
		uiScore.Restart(this.level.scoreOneStar, this.level.scoreTwoStar, this.level.scoreThreeStar);
		uiSteps.Restart(this.level.rule);
		HideCollectWord();
		Camera.main.backgroundColor = bgSpriteRenderer.color = Config.COLOR_WHITESMOKE;
		// DeadLine levels draw the line in red; every other rule type draws it in green.
		if (this.level.rule.RuleType == E_LevelRuleType.DeadLine)
		{
			lineSpriteRenderer.color = Config.COLOR_RED;
		}
		else
		{
			lineSpriteRenderer.color = Config.COLOR_GREEN;
		}
		ShowPlay();
	}

	public override void ShowPlay()
	{
		WindowManager.Instance.GetTopBar().Hide(true);
	}

	public override void ShowPause()
	{
		// Handlers are attached here each time the pause window opens. Resume hides the window and
		// resumes the game, restart goes through the energy check, and map asks for confirmation
		// before stopping the music and loading the map scene.
		pauseWindow.clickResumeButtonEvent += delegate
		{
			pauseWindow.Hide(true);
			gameController.Resume();
		};
		pauseWindow.clickRestartButtonEvent += delegate
		{
			ShowEnergyWindow(pauseWindow);
		};
		pauseWindow.clickMapButtonEvent += delegate
		{
			MessageWindow messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
			messageWindow.clickCancelButtonEvent += delegate
			{
				messageWindow.Hide(true);
			};
			messageWindow.clickOkButtonEvent += delegate
			{
				messageWindow.Hide(false);
				pauseWindow.Hide(true);
				AudioManager.Instance.StopMusic();
				SceneController.Instance.LoadScene("Scenes/MapScene", true);
			};
			messageWindow.Show("ВНИМАНИЕ!", "Весь прогресс уровня будет потерян!", true);
		};
		pauseWindow.Show(true);
	}

	public override void ShowWin(int stars, int score)
	{
		Analytics.CustomEvent("level", new Dictionary<string, object>
		{
			{ "levelId", "level_" + LevelManager.CurrLevelIndex },
			{ "action", "win" }
		});
		WindowManager.Instance.GetTopBar().Show(true);
		winWindow.clickRestartButtonEvent += delegate
		{
			ShowEnergyWindow(winWindow);
		};
		winWindow.clickMapButtonEvent += delegate
		{
			winWindow.Hide(true);
			AudioManager.Instance.StopMusic();
			// Winning one of the listed level indices sets a cartoon index and loads the cartoon
			// scene instead of the map; any other level goes straight to the map.
			switch (LevelManager.CurrLevelIndex)
			{
			case 12:
				CartoonController.currCartoonIndex = 1;
				SceneController.Instance.LoadScene("Scenes/CartoonScene", true);
				break;
			case 53:
				CartoonController.currCartoonIndex = 2;
				SceneController.Instance.LoadScene("Scenes/CartoonScene", true);
				break;
			case 54:
				CartoonController.currCartoonIndex = 3;
				SceneController.Instance.LoadScene("Scenes/CartoonScene", true);
				break;
			case 84:
				CartoonController.currCartoonIndex = 4;
				SceneController.Instance.LoadScene("Scenes/CartoonScene", true);
				break;
			default:
				SceneController.Instance.LoadScene("Scenes/MapScene", true);
				break;
			}
		};
		// Ads are attempted only after the win window finishes its show animation.
		winWindow.endShowAnimationEvent += delegate
		{
			StartCoroutine(ShowAds());
		};
		winWindow.Show(stars, score, level, true);
	}

	public override void ShowLoss()
	{
		Analytics.CustomEvent("level", new Dictionary<string, object>
		{
			{ "levelId", "level_" + LevelManager.CurrLevelIndex },
			{ "action", "loss" }
		});
		WindowManager.Instance.GetTopBar().Show(true);
		lossWindow.clickRestartButtonEvent += delegate
		{
			ShowEnergyWindow(lossWindow);
		};
		lossWindow.clickMapButtonEvent += delegate
		{
			lossWindow.Hide(true);
			AudioManager.Instance.StopMusic();
			SceneController.Instance.LoadScene("Scenes/MapScene", true);
		};
		// As on a win, ads wait for the loss window's show animation to end.
		lossWindow.endShowAnimationEvent += delegate
		{
			StartCoroutine(ShowAds());
		};
		lossWindow.Show(true);
	}

	public override void ShowCollectWord(string word, int score = 0)
	{
		// The collected word takes the task description's place in the HUD; HideCollectWord swaps
		// them back.
		uiTask.gameObject.SetActive(false);
		uiWord.gameObject.SetActive(true);
		uiWord.SetWord(word, score);
	}

	public override void HideCollectWord()
	{
		uiTask.gameObject.SetActive(true);
		uiWord.gameObject.SetActive(false);
	}

	public override void SelectBoost(E_BoostType boostType)
	{
		// Clicks are ignored while the boost description panel is open, so no other boost can be
		// picked until UnselectBoost closes it.
		if (!uiBoostPanel.IsOpen())
		{
			// With no boosts of this type left, the game pauses and the shop opens. Closing the
			// shop refreshes the boost counts and resumes play.
			if (Player.GetBoost(boostType) <= 0)
			{
				gameController.Pause();
				WindowManager.Instance.GetTopBar().Show(true);
				ShopWindow shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
				shopWindow.clickCloseButtonEvent += delegate
				{
					shopWindow.Hide(true);
					WindowManager.Instance.GetTopBar().Hide(true);
					uiBoostPanel.UpdateBoosts();
					gameController.Resume();
				};
				shopWindow.Show(true);
			}
			else
			{
				uiBoostPanel.OpenDescription(boostType);
				// A sorting order of -1 draws this canvas before, and so beneath, renderers with a
				// higher order while a boost is being used. UnselectBoost puts it back to 99.
				canvas.sortingOrder = -1;
				gameController.SelectBoost(boostType);
			}
		}
	}

	public override void UnselectBoost()
	{
		uiBoostPanel.CloseDescription();
		uiBoostPanel.UpdateBoosts();
		canvas.sortingOrder = 99;
	}

	/// <summary>
	/// Decides how a restart from rootWindow is paid for. With infinite energy it restarts at once,
	/// and with energy left it asks for confirmation first. With none it opens the energy window,
	/// where buying infinite energy in the shop, or finishing a rewarded video that adds one
	/// energy, closes every window and restarts.
	/// </summary>
	public void ShowEnergyWindow(Window rootWindow)
	{
		if (Player.IsEnergyInfinity)
		{
			rootWindow.Hide(true);
			gameController.Restart();
			return;
		}
		if (Player.Energy > 0)
		{
			WindowManager.Instance.GetTopBar().Show(true);
			MessageWindow messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
			messageWindow.clickCancelButtonEvent += delegate
			{
				messageWindow.Hide(true);
				WindowManager.Instance.GetTopBar().Hide(true);
			};
			messageWindow.clickOkButtonEvent += delegate
			{
				messageWindow.Hide(false);
				rootWindow.Hide(true);
				gameController.Restart();
			};
			messageWindow.Show("ВНИМАНИЕ!", "У тебя потратится одна жизнь!", true);
			return;
		}
		WindowManager.Instance.GetTopBar().Show(true);
		EnergyWindow energyWindow = WindowManager.Instance.GetWindow<EnergyWindow>();
		energyWindow.clickCloseButtonEvent += delegate
		{
			energyWindow.Hide(true);
			WindowManager.Instance.GetTopBar().Hide(true);
		};
		energyWindow.clickShopButtonEvent += delegate
		{
			ShopWindow shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
			shopWindow.clickCloseButtonEvent += delegate
			{
				uiBoostPanel.UpdateBoosts();
				if (Player.IsEnergyInfinity)
				{
					shopWindow.Hide(false);
					energyWindow.Hide(false);
					rootWindow.Hide(true);
					gameController.Restart();
				}
				else
				{
					shopWindow.Hide(true);
				}
			};
			shopWindow.Show(true);
		};
		// A video result without a reward leaves the energy window open.
		energyWindow.videoResultEvent += delegate(bool isReward)
		{
			if (isReward)
			{
				energyWindow.Hide(false);
				rootWindow.Hide(true);
				Player.AddEnergy(1);
				gameController.Restart();
			}
		};
		energyWindow.Show(true);
	}

	public void ShowStepsWindow()
	{
		WindowManager.Instance.GetTopBar().Show(true);
		// Declining triggers the loss only after the hide animation ends, through a handler
		// attached at the moment of the click.
		stepsWindow.clickCancelButtonEvent += delegate
		{
			stepsWindow.Hide(true);
			stepsWindow.endHideAnimationEvent += delegate
			{
				StartCoroutine(gameController.Loss());
			};
		};
		stepsWindow.clickOkButtonEvent += delegate
		{
			// The price is checked and charged using the current continueDegree, the same value
			// shown in the offer below. With too few coins the shop opens instead, and the steps
			// window stays up.
			if (Player.Coins >= Config.COINS_ENDED_STEPS * continueDegree)
			{
				Analytics.CustomEvent("level", new Dictionary<string, object>
				{
					{ "levelId", "level_" + LevelManager.CurrLevelIndex },
					{ "action", "continue" }
				});
				Player.Coins -= Config.COINS_ENDED_STEPS * continueDegree;
				WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
				WindowManager.Instance.GetTopBar().Hide(true);
				stepsWindow.Hide(true);
				continueDegree++;
				gameController.ContinueAddSteps(Config.ADD_ENDED_STEPS);
			}
			else
			{
				ShopWindow shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
				shopWindow.clickCloseButtonEvent += delegate
				{
					shopWindow.Hide(true);
					uiBoostPanel.UpdateBoosts();
				};
				shopWindow.Show(true);
			}
		};
		stepsWindow.Show(Config.ADD_ENDED_STEPS, Config.COINS_ENDED_STEPS * continueDegree, true);
	}

	/// <summary>
	/// Mirrors ShowStepsWindow, but once paid it removes Config.REMOVE_ENDED_ROWS rows instead of
	/// adding steps. Both share continueDegree, so a rows continue that follows a steps continue is
	/// already priced at twice its base.
	/// </summary>
	public void ShowRowsWindow()
	{
		WindowManager.Instance.GetTopBar().Show(true);
		rowsWindow.clickCancelButtonEvent += delegate
		{
			rowsWindow.Hide(true);
			rowsWindow.endHideAnimationEvent += delegate
			{
				StartCoroutine(gameController.Loss());
			};
		};
		rowsWindow.clickOkButtonEvent += delegate
		{
			if (Player.Coins >= Config.COINS_ENDED_ROWS * continueDegree)
			{
				Analytics.CustomEvent("level", new Dictionary<string, object>
				{
					{ "levelId", "level_" + LevelManager.CurrLevelIndex },
					{ "action", "continue" }
				});
				Player.Coins -= Config.COINS_ENDED_ROWS * continueDegree;
				WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
				WindowManager.Instance.GetTopBar().Hide(true);
				rowsWindow.Hide(true);
				continueDegree++;
				gameController.ContinueRemoveRows(Config.REMOVE_ENDED_ROWS);
			}
			else
			{
				ShopWindow shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
				shopWindow.clickCloseButtonEvent += delegate
				{
					shopWindow.Hide(true);
					uiBoostPanel.UpdateBoosts();
				};
				shopWindow.Show(true);
			}
		};
		rowsWindow.Show(Config.REMOVE_ENDED_ROWS, Config.COINS_ENDED_ROWS * continueDegree, true);
	}

	public void ShowHiddenPanel(string word)
	{
		AudioManager.Instance.PlaySound(Config.SOUND_SPINNER_REWARD);
		uiHiddenPannel.Show(word);
	}

	private System.Collections.IEnumerator ShowAds()
	{
		// Ads run only if the player has them enabled and the level index is at least 20, and then
		// only after a two-second wait.
		if (Player.IsShowAds && level.index >= 20)
		{
			yield return new WaitForSeconds(2f);
			if (Advertisement.IsReady("video"))
			{
				// Every third shown ad uses the rewarded placement: with ShowAdsCount at 0, 1, 2
				// and 3 the placements are rewardedVideo, video, video and rewardedVideo. The
				// count rises only when an ad is actually shown.
				if (Player.ShowAdsCount % 3 == 0)
				{
					Advertisement.Show("rewardedVideo");
				}
				else
				{
					Advertisement.Show("video");
				}
				Player.ShowAdsCount++;
			}
		}
	}

	public void SetClosedBoosts(E_BoostType[] boostTypes)
	{
		uiBoostPanel.SetClosed(boostTypes);
	}

	public void OnClickPauseButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);
		// The pause window opens only when GameController accepts input.
		if (gameController.IsInputAccess())
		{
			ShowPause();
			gameController.Pause();
		}
	}

	public void OnClickBoostButton(int index)
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);
		// The click is logged before the input check, so boost clicks are counted even when they
		// are ignored. The index is cast straight to E_BoostType, so button indices must match its
		// values.
		Analytics.CustomEvent("boostClick", new Dictionary<string, object>
		{
			{ "levelId", "level_" + LevelManager.CurrLevelIndex },
			{ "boostId", "boost_" + (E_BoostType)index }
		});
		if (gameController.IsInputAccess())
		{
			SelectBoost((E_BoostType)index);
		}
	}

	public void OnClickCancelBoostButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
		if (gameController.IsInputAccess())
		{
			UnselectBoost();
			gameController.UnselectBoost();
		}
	}
}
