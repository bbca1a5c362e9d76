/*
 * A checkbox whose checked state is the check object's own active flag.
 */
using UnityEngine;

public class UiCheckbox : MonoBehaviour {
	[SerializeField]
	private GameObject checkGameObject;

	public bool IsChecked {
		get {
			return checkGameObject.activeSelf;
		}
		set {
			checkGameObject.SetActive(value);
		}
	}
}
