/*
 * Confirmation dialog offering to clear top rows for coins; it passes OK and cancel clicks to
 * subscribers and clears both handlers on Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RowsWindow : Window
{
	[SerializeField] private Text bodyText;

	public event Action clickCancelButtonEvent;
	public event Action clickOkButtonEvent;

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		clickCancelButtonEvent = null;
		clickOkButtonEvent = null;
	}

	public void OnClickCancelButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickCancelButtonEvent != null)
		{
			clickCancelButtonEvent();
		}
	}

	public void OnClickOkButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickOkButtonEvent != null)
		{
			clickOkButtonEvent();
		}
	}

	public void Show (int rows, int coins, bool animation = true)
	{
		base.Show(animation);
		
		// Fills the template with the counts; for example, rows 2 and coins 50 put 2 and 50 into
		// the question.
		bodyText.text = string.Format("Хочешь убрать {0} верхних ряда\nза {1} монет?", rows, coins);
	}
}
