/*
 * Energy window that offers a rewarded video ad and passes its button clicks to whoever has
 * subscribed. Show disables the ad button and starts a coroutine that polls once a second until
 * the rewarded video placement is ready, then enables the button. Clicking the ad button raises
 * its event and, if the placement is ready, plays the ad, whose result comes back through
 * videoResultEvent. Hide stops the polling and drops every subscriber, so callers must subscribe
 * again for each showing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class EnergyWindow : Window
{
	/// <summary>
	/// Two alternative objects for the ad button; InteractableButton keeps exactly one of them
	/// active.
	/// </summary>
	[SerializeField] private GameObject adsButtonEnabled;
	[SerializeField] private GameObject adsButtonDisabled;

	private Coroutine waitVideoAdCoroutine;

	public event Action<bool> videoResultEvent;
	public event Action clickCloseButtonEvent;
	public event Action clickAdsButtonEvent;
	public event Action clickShopButtonEvent;

	public override void Show(bool animation = true)
	{
		base.Show(animation);

		InteractableButton(false);

		waitVideoAdCoroutine = StartCoroutine(WaitVideoAd());
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		if (waitVideoAdCoroutine != null)
		{
			StopCoroutine(waitVideoAdCoroutine);
		}

		videoResultEvent = null;
		clickCloseButtonEvent = null;
		clickAdsButtonEvent = null;
		clickShopButtonEvent = null;
	}

	public void OnClickCloseButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickCloseButtonEvent != null)
		{
			clickCloseButtonEvent();
		}
	}

	public void OnClickAdsButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickAdsButtonEvent != null)
		{
			clickAdsButtonEvent();
		}

		// Only a ready placement is shown; otherwise the click does nothing beyond the sound and
		// the event.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			Advertisement.Show("rewardedVideo", new ShowOptions() { resultCallback = VideoShowResult });
		}
	}

	public void OnClickShopButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickShopButtonEvent != null)
		{
			clickShopButtonEvent();
		}
	}

	private void InteractableButton(bool interactable)
	{
		adsButtonEnabled.SetActive(interactable);
		adsButtonDisabled.SetActive(!interactable);
	}

	private IEnumerator WaitVideoAd()
	{
		while (!Advertisement.IsReady("rewardedVideo"))
		{
			yield return new WaitForSeconds(1.0f);
		}

		InteractableButton(true);
	}

	/// <summary>
	/// Finished reports true, while Skipped and Failed both report false.
	/// </summary>
	private void VideoShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				if (videoResultEvent != null)
				{
					videoResultEvent(true);
				}
				break;
			case ShowResult.Skipped:
			case ShowResult.Failed:
				if (videoResultEvent != null)
				{
					videoResultEvent(false);
				}
				break;
		}
	}
}
