/*
 * Shows energy as a number, as infinity, or as infinity with a timer, switching which of the three
 * objects is visible and pulsing the number when it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiEnergy : MonoBehaviour {
	[SerializeField]
	private Text energyText;
	[SerializeField]
	private Text timerText;
	[SerializeField]
	private GameObject infinityGameObject;

	public void SetEnergy(int energy, bool animation = true) {
		infinityGameObject.SetActive(false);
		energyText.gameObject.SetActive(true);
		// The refill timer shows only while energy is below Config.ENERGY_MAX.
		timerText.gameObject.SetActive(energy < Config.ENERGY_MAX);

		energyText.text = energy.ToString();

		StopAllCoroutines();
		energyText.transform.localScale = Vector3.one;
		if(animation == true)
			StartCoroutine(Animation());
	}

	public void SetInfinity() {
		StopAllCoroutines();
		infinityGameObject.SetActive(true);
		energyText.gameObject.SetActive(false);
		timerText.gameObject.SetActive(false);
	}

	public void SetInfinityTimer() {
		StopAllCoroutines();
		infinityGameObject.SetActive(true);
		energyText.gameObject.SetActive(false);
		timerText.gameObject.SetActive(true);
	}

	public void SetTimer(string timer) {
		timerText.text = timer;
	}

	private IEnumerator Animation() {
		float factor = 0f;
		while(factor < 1f) {
			factor = Mathf.Min(factor + Time.deltaTime * 3f, 1f);

			// Same pulse as the coin count: the scale goes from 1 to 1.3 and back over a third of
			// a second.
			energyText.transform.localScale = Vector3.one * (1f + 0.3f * (1f - Mathf.Abs(2f * factor - 1f)));

			yield return null;
		}
	}
}
