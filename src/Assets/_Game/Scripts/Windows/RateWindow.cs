/*
 * App rating dialog in which the player picks stars and then confirms. Confirming logs an
 * analytics event with the star count. High ratings are sent to the store review page, and lower
 * ones get a thank-you message that closes this window once the message hides. In either case the
 * player is marked as having rated.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System.Collections.Generic;

public class RateWindow : Window
{
	[SerializeField] private GameObject okGameObject;
	[SerializeField] private Image[] starImages;
	[SerializeField] private Sprite onStarSprite;
	[SerializeField] private Sprite offStarSprite;

	private int stars;
	/// <summary>
	/// Set when the window is shown and never reset here.
	/// </summary>
	public static bool isShowRateApp = false;

	public override void Show(bool animation = true)
	{
		base.Show(animation);

		// The OK object stays hidden until SetStars activates it.
		okGameObject.SetActive(false);

		isShowRateApp = true;
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);
	}

	private void SetStars(int stars)
	{
		this.stars = stars;

		for (int i = 0; i < starImages.Length; i++)
		{
			starImages[i].sprite = offStarSprite;
		}
		for (int i = 0; i < stars; i++)
		{
			starImages[i].sprite = onStarSprite;
		}

		okGameObject.SetActive(true);
	}

	public void OnClickCloseButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		Hide();
	}

	public void OnClickOkButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		string key = "rateApp";
		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("starCount", "star_" + stars);
		Analytics.CustomEvent(key, values);

		// Four or more stars go to the store; for example, 4 opens the review page and 3 shows the
		// message.
		if (stars > 3)
		{
			Application.OpenURL("market://details?id=com.lanvedex.wordica#details-reviews");
			Hide();
		}
		else
		{
			MessageWindow messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
			messageWindow.clickOkButtonEvent += () =>
				{
					messageWindow.Hide();
				};
			messageWindow.endHideAnimationEvent += () => 
				{
					Hide();
				};
			messageWindow.Show("Спасибо!", "Твое мнение\nочень важно для нас");
		}

		Player.IsRateApp = true;
	}

	public void OnClickStarButton(int stars)
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		SetStars(stars);
	}
}
