/*
 * Puts a clickable area over a given rect and lets a coroutine wait on it: Show places the area
 * and clears the flag, OnClickButton sets the flag, and WaitForClick yields until it is set.
 */
using UnityEngine;
using System.Collections;

public class UiTutorialButton : MonoBehaviour {
	[SerializeField]
	private RectTransform rectTransform;

	private bool isClick;

	public void Show(Rect rect) {
		gameObject.SetActive(true);

		rectTransform.anchoredPosition = rect.position;
		rectTransform.sizeDelta = rect.size;

		isClick = false;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void OnClickButton() {
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);

		isClick = true;
	}

	public IEnumerator WaitForClick() {
		while(isClick == false) {
			yield return null;
		}

		// The flag is reset so the next WaitForClick needs a fresh click.
		isClick = false;
	}
}
