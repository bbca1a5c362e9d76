/*
 * Shows a coin count and can pulse its text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiCoins : MonoBehaviour {
	[SerializeField]
	private Text coinsText;

	public void SetCoins(int coins, bool animation = true) {
		coinsText.text = coins.ToString();

		StopAllCoroutines();
		coinsText.transform.localScale = Vector3.one;
		if(animation == true)
			StartCoroutine(Animation());
	}

	private IEnumerator Animation() {
		float factor = 0f;
		while(factor < 1f) {
			factor = Mathf.Min(factor + Time.deltaTime * 3f, 1f);

			// The scale goes from 1 to 1.3 and back over a third of a second; factor 0.5 gives the
			// peak of 1.3.
			coinsText.transform.localScale = Vector3.one * (1f + 0.3f * (1f - Mathf.Abs(2f * factor - 1f)));

			yield return null;
		}
	}
}
