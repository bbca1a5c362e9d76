/*
 * Represents one shop item that stores its index, shows a sold overlay while inactive, and raises
 * clickButtonEvent with that index after a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTovar : MonoBehaviour {
	[SerializeField]
	private GameObject soldGameObject;

	private int index;
	private bool isActive;

	public event ClickButtonDelegate clickButtonEvent;
	public delegate void ClickButtonDelegate(int index);

	public void SetIndex(int index) {
		this.index = index;
	}

	public void SetActive( bool isActive) {

		this.isActive = isActive;

		// The sold overlay is optional, so items without one ignore active-state changes.
		if (soldGameObject != null) {
			soldGameObject.gameObject.SetActive(!this.isActive);
		}
	}

	public void OnClickButton() {
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if(clickButtonEvent != null)
			clickButtonEvent(index);
	}
}
