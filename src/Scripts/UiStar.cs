/*
 * Draws one result star. Setting IsOn to true shows the lit sprite, plays the show animation and
 * spawns a particle effect at the star. Setting it to false stops the animator and either shows
 * the off sprite or hides the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStar : MonoBehaviour {
	[SerializeField]
	private GameObject starParticlePrifab;
	[SerializeField]
	private Image image;
	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;
	[SerializeField]
	private Animator animator;

	private bool isOn;

	private int showHash = Animator.StringToHash("ShowAnimation");

	public bool IsOn {
		get {
			return isOn;
		}
		set {
			isOn = value;
			if(isOn == true) {
				image.sprite = onSprite;
				image.enabled = true;

				animator.enabled = true;
				animator.PlayInFixedTime(showHash);

				TrashMan.spawn(starParticlePrifab, this.transform.position, new Quaternion());
			} else {
				// With no off sprite assigned, an unlit star is simply invisible.
				if(offSprite != null)
					image.sprite = offSprite;
				else
					image.enabled = false;

				animator.enabled = false;
			}
		}
	}

	/// <summary>
	/// Restores the lit sprite and stops the animator once the show animation is done.
	/// </summary>
	public void OnEndAnimation() {
		image.sprite = onSprite;
		animator.enabled = false;
	}
}
