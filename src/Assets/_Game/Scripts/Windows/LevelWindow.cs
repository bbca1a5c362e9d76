/*
 * Pre-level dialog that shows a level's number, task description, earned stars and current boost
 * counts, and passes close and play clicks to subscribers. The shop button opens the shop on top
 * and refreshes the boost counts when the shop closes. Hide drops the close and play subscribers.
 * The friend bar stays hidden until ShowLevelFrendBar is called for a logged-in player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelWindow : Window 
{
	[SerializeField] private Text titleText;
	[SerializeField] private Text taskText;
	[SerializeField] private UiBoost[] uiBoosts;
	[SerializeField] private UiLevelFrendBar uiLevelFrendBar;

	private Level level;

	[SerializeField] private Image[] starImages = new Image[3];
	
	public event Action clickCloseButtonEvent;
	public event Action clickPlayButtonEvent;

	public void Show(Level level, bool animation = true)
	{
		base.Show(animation);

		this.level = level;
		// The task is reset before its description is read.
		level.task.Reset();
		for (int i = 0; i < starImages.Length; i++)
		{
			starImages[i].gameObject.SetActive(false);
		}
		// Shows at most three stars; for example, level.Stars of 2 lights the first two images,
		// and 5 lights all three.
		for (int i = 0; i < level.Stars && i < 3; i++)
		{
			starImages[i].gameObject.SetActive(true);
		}
		titleText.text = "УРОВЕНЬ " + level.index;
		taskText.text = level.task.GetDescription();
		UpdateBoosts();

		uiLevelFrendBar.Hide();
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		clickCloseButtonEvent = null;
		clickPlayButtonEvent = null;
	}

	public override void OnEndShowAnimation()
	{
		base.OnEndShowAnimation();
	}

	private void UpdateBoosts()
	{
		// Assumes at least four entries, ordered swap, break, remove, find.
		uiBoosts[0].SetCount(Player.BoostSwap);
		uiBoosts[1].SetCount(Player.BoostBreak);
		uiBoosts[2].SetCount(Player.BoostRemove);
		uiBoosts[3].SetCount(Player.BoostFind); 
	}

	public void ShowLevelFrendBar()
	{
		if (!string.IsNullOrEmpty(Player.AccessToken))
		{
			uiLevelFrendBar.Show(level.index);
		}
	}

	public void OnClickCloseButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickCloseButtonEvent != null)
		{
			clickCloseButtonEvent();
		}
	}

	public void OnClickShopButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		ShopWindow shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
		// A handler is added on each click; it hides the shop and redraws the boost counts.
		shopWindow.clickCloseButtonEvent += () =>
		{
			shopWindow.Hide();
			UpdateBoosts();
		};
		shopWindow.Show();
	}

	public void OnClickPlayButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickPlayButtonEvent != null)
		{
			clickPlayButtonEvent();
		}
	}
}
