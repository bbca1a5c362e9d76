/*
 * Shows a friend marker on the map with a chosen background sprite and a photo loaded
 * asynchronously.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiMapFriend : BaseMonoBehaviour {
	[SerializeField]
	private Sprite[] bgSprites;
	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private RawImage photoRawImage;

	public void Show(string photoUrl, int bgIndex = 0) {
		gameObject.SetActive(true);

		// bgIndex must be within bgSprites, and index 0 is used when it is omitted.
		bgImage.sprite = bgSprites[bgIndex];

		Action<Texture2D> getTexture2DAction = delegate(Texture2D texture2D) {
			photoRawImage.texture = texture2D;
		};

		photoRawImage.texture = null;
		if(string.IsNullOrEmpty(photoUrl) == false && gameObject.activeInHierarchy == true)
			StartCoroutine(CacheManager.Instance.LoadTexture2D(photoUrl, getTexture2DAction));
	}
}
