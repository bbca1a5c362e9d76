/*
 * Pause dialog offering resume, restart and return to map; each button plays the click sound and
 * raises its event, and Hide clears all three events, so handlers last for a single showing.
 */
using System;
using UnityEngine;

public class PauseWindow : Window 
{
	public event Action clickResumeButtonEvent;
	public event Action clickRestartButtonEvent;
	public event Action clickMapButtonEvent;

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		clickResumeButtonEvent = null;
		clickRestartButtonEvent = null;
		clickMapButtonEvent = null;
	}

	public void OnClickResumeButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickResumeButtonEvent != null)
		{
			clickResumeButtonEvent();
		}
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
