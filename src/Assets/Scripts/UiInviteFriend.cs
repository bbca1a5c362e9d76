/*
 * Fills one friend entry in an invite list with a name and a photo loaded through CacheManager,
 * then reports the entry's stored id to clickButtonEvent when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiInviteFriend : BaseMonoBehaviour {
	public Action<int> clickButtonEvent;
	[SerializeField]
	private RawImage photoRawImage;
	[SerializeField]
	private Text nameText;

	private int id;

	public void Show(int id, string photoUrl, string name) {
		gameObject.SetActive(true);

		this.id = id;
		nameText.text = name.ToUpper();

		// The old photo is cleared first so a reused entry never shows the previous friend while
		// the new one loads; coroutines start only on an active object.
		photoRawImage.texture = null;
		if(string.IsNullOrEmpty(photoUrl) == false && gameObject.activeInHierarchy == true) {
			Action<Texture2D> downloadPhotoAction = delegate(Texture2D texture2D) {
				photoRawImage.texture = texture2D;
			};
			StartCoroutine(CacheManager.Instance.LoadTexture2D(photoUrl, downloadPhotoAction));
		}
	}

	public void OnClickButton() {
		if(clickButtonEvent != null)
			clickButtonEvent(id);
	}
}
