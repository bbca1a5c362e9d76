/*
 * Shows a boost's count in its text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBoost : MonoBehaviour {
	[SerializeField]
	private Text countText;

	public void SetCount(int count) {
		countText.text = count.ToString();
	}
}
