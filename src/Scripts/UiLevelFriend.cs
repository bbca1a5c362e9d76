/*
 * Shows a friend's score, upper-cased name and photo in a level list, clearing the old texture and
 * loading the new one through CacheManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiLevelFriend : BaseMonoBehaviour {
	[SerializeField]
	private RawImage photoRawImage;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Text nameText;

	public void Show(string photoUrl, int score, string name) {
		gameObject.SetActive(true);

		scoreText.text = score.ToString();
		nameText.text = name.ToUpper();

		photoRawImage.texture = null;
		// StartCoroutine needs an active object, and an empty URL leaves the photo blank.
		if(string.IsNullOrEmpty(photoUrl) == false && gameObject.activeInHierarchy == true) {
			Action<Texture2D> getTextureAction = delegate(Texture2D texture2D) {
				photoRawImage.texture = texture2D;
			};
			StartCoroutine(CacheManager.Instance.LoadTexture2D(photoUrl, getTextureAction));
		}
	}
}
