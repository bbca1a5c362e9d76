/*
 * General message dialog that passes OK and cancel clicks to subscribers and clears them on Hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageWindow : Window 
{
	[SerializeField] private Text titleText;
	[SerializeField] private Text messageText;
	[SerializeField] private Button leftButton;
	[SerializeField] private Button rightButton;
	[SerializeField] private Button centerButton;

	public event Action clickCancelButtonEvent;
	public event Action clickOkButtonEvent;

	public void Show(string titleText, string messageText, bool animation = true)
	{
		Show(animation);

		// The layout depends on the subscribers present when Show runs: with no cancel handler
		// only the center button shows, otherwise the left and right pair show. Callers must
		// therefore subscribe before calling Show.
		if (clickCancelButtonEvent == null)
		{
			leftButton.gameObject.SetActive(false);
			rightButton.gameObject.SetActive(false);
			centerButton.gameObject.SetActive(true);
		}
		else
		{
			leftButton.gameObject.SetActive(true);
			rightButton.gameObject.SetActive(true);
			centerButton.gameObject.SetActive(false);
		}

		this.titleText.text = titleText;
		this.messageText.text = messageText;
	}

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
}
