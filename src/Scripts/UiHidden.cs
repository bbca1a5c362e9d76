/*
 * Shows or hides its object; when shown with animation, it grows from scale 0 to 1 over half a
 * second.
 */
using UnityEngine;
using System.Collections;

public class UiHidden : BaseMonoBehaviour {
	public string word;

	public RectTransform RectTransform {
		get {
			return (RectTransform)transform;
		}
	}

	public void Show(bool animation) {
		gameObject.SetActive(true);

		// Hide deactivates the object, which stops a running growth, since Unity halts coroutines
		// on inactive objects.
		if(animation == true)
			StartCoroutine(Animation());
		else
			transform.localScale = Vector3.one;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	private IEnumerator Animation() {
		float factor = 0f;
		while(factor < 1f) {
			factor = Mathf.Min(factor + Time.deltaTime * 2f, 1f);

			transform.localScale = Vector3.one * factor;

			yield return null;
		}
	}
}
