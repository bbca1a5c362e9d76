/*
 * Character dialog that shows a message with one of several poses and closes itself. Show stores
 * the voice path and wait time and locks the close button. When the show animation ends, the close
 * button unlocks and a coroutine hides the window, either once the voice stops or after the wait
 * time. Hide stops the voice and any pending coroutine, and WaitForHidden lets callers yield until
 * the window is inactive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ManWindow : Window
{
	/// <summary>
	/// Each value indexes manGameObjects: Lessen is 0, Approval is 1, Confusion is 2.
	/// </summary>
	public enum E_Emotion
	{
		Lessen,
		Approval,
		Confusion
	}

	[SerializeField] private GameObject[] manGameObjects;
	[SerializeField] private Text messageText;

	private float wait;
	private bool isCloseButtonAccess;
	private Coroutine waitCoroutine;
	private string voicePath = string.Empty;

	public void Show(string message, E_Emotion emotion, string voicePath, float wait = 3.0f)
	{
		Show();

		this.voicePath = voicePath;
		this.wait = wait;

		for (int i = 0; i < manGameObjects.Length; i++)
		{
			manGameObjects[i].SetActive(false);
		}
		manGameObjects[(int)emotion].SetActive(true);
		messageText.text = message;

		isCloseButtonAccess = false;

		if (waitCoroutine != null)
		{
			StopCoroutine(waitCoroutine);
		}
		waitCoroutine = null;
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		AudioManager.Instance.StopVoice();

		isCloseButtonAccess = false;

		if (waitCoroutine != null)
		{
			StopCoroutine(waitCoroutine);
		}
		waitCoroutine = null;
	}

	public override void OnEndShowAnimation()
	{
		base.OnEndShowAnimation();

		// The voice is checked only at this moment, so a voice started later does not extend the
		// wait.
		if (AudioManager.Instance.IsPlayVoice())
		{
			waitCoroutine = StartCoroutine(WaitVoice());
		}
		else
		{
			waitCoroutine = StartCoroutine(WaitTime(wait));
		}

		isCloseButtonAccess = true;
	}

	public void PlayVoice()
	{
		AudioManager.Instance.PlayVoice(voicePath);
	}

	public void OnClickCloseButton()
	{
		if (!isCloseButtonAccess)
		{
			return;
		}

		Hide();
	}

	private IEnumerator WaitTime(float wait)
	{
		yield return new WaitForSeconds(wait);

		Hide();

		waitCoroutine = null;
	}

	private IEnumerator WaitVoice()
	{
		while (AudioManager.Instance.IsPlayVoice())
		{
			yield return null;
		}

		Hide();

		waitCoroutine = null;
	}

	public IEnumerator WaitForHidden ()
	{
		while (gameObject.activeSelf)
		{
			yield return null;
		}
	}
}
