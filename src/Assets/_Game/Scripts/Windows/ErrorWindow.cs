/*
 * Error dialog that shows a title and a message and passes its close click to a subscriber; Hide
 * drops that subscriber, so each showing needs a fresh one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ErrorWindow : Window 
{
	[SerializeField] private Text titleText;
	[SerializeField] private Text messageText;

	public event Action clickCloseButtonEvent;

	public void Show(string titleText, string messageText, bool animation = true)
	{
		base.Show(animation);

		this.titleText.text = titleText;
		this.messageText.text = messageText;
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		clickCloseButtonEvent = null;	
	}

	public void OnClickCloseButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickCloseButtonEvent != null)
		{
			clickCloseButtonEvent();
		}
	}
}
