/*
 * Shows a word in upper case and hides the panel three seconds later; a new Show restarts the
 * countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiHiddenPannel : MonoBehaviour {
	private const float SHOW_TIME = 3f;

	[SerializeField]
	private Text wordText;

	public void Show(string word) {
		gameObject.SetActive(true);
		wordText.text = word.ToUpper();

		StopAllCoroutines();
		StartCoroutine(Hiding());
	}

	private IEnumerator Hiding() {
		yield return new WaitForSeconds(SHOW_TIME);

		gameObject.SetActive(false);
	}
}
