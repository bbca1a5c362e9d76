/*
 * Loss dialog that plays a click sound and passes restart or map clicks to subscribers; Hide
 * clears both events, so handlers must be attached for each showing.
 */
using System;
using UnityEngine;

public class LossWindow : Window 
{
	public event Action clickRestartButtonEvent;
	public event Action clickMapButtonEvent;

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		clickRestartButtonEvent = null;
		clickMapButtonEvent = null;
	}

	public void OnClickRestartButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickRestartButtonEvent != null)
		{
			clickRestartButtonEvent();
		}
	}

	public void OnClickMapButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickMapButtonEvent != null)
		{
			clickMapButtonEvent();
		}
	}
}
