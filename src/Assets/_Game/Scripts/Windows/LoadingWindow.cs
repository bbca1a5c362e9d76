/*
 * Loading screen that passes a close click, with no click sound, to a subscriber that Hide clears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoadingWindow : Window 
{
	public event Action clickCloseButtonEvent;

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		clickCloseButtonEvent  = null;
	}

	public void OnClickCloseButton()
	{
		if (clickCloseButtonEvent != null)
		{
			clickCloseButtonEvent();
		}
	}
}
