/*
 * Shows the spinner's prize image and closes itself when the exit button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeWindow : Window 
{
	[SerializeField] private Sprite[] sprites;
	[SerializeField] private Image prizeImage;

	public void Show(SpinnerWindow.E_Prize prize, bool animation = true)
	{
		Show(animation);

		// sprites must follow the E_Prize order, with one sprite per value.
		prizeImage.sprite = sprites[(int)prize];
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);
	}

	public void OnPlaySound()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_SPINNER_REWARD);
	}

	public void OnClickExitButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		Hide();
	}
}
