/*
 * Fills a bar with a level's friends. Show clears the bar and asks NetworkController for them, and
 * the callback activates the bar and adds one prefab instance per friend. The pending request is
 * kept so that Hide and OnDestroy can abort it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class UiLevelFrendBar : BaseMonoBehaviour {
	[SerializeField]
	private Transform contentTransform;
	[SerializeField]
	private GameObject levelFriendPrefab;

	private UnityWebRequest getLevelFriendsRequest;
	private List<UiLevelFriend> uiLevelFriends = new List<UiLevelFriend>();

	private void OnDestroy() {
		if(getLevelFriendsRequest != null)
			getLevelFriendsRequest.Abort();
	}

	public void Show(int levelIndex) {
		Action<List<Friend>> getLevelFriendsAction = delegate(List<Friend> friends) {
			// Clearing the field first means a later Hide won't try to abort a request that has
			// already finished.
			getLevelFriendsRequest = null;
			gameObject.SetActive(true);

			for(int i = 0; i < friends.Count; i++) {
				UiLevelFriend uiLevelFriend = Instantiate(levelFriendPrefab).GetComponent<UiLevelFriend>();
				uiLevelFriend.transform.SetParent(contentTransform);
				uiLevelFriend.transform.localScale = Vector3.one;
				uiLevelFriend.Show(friends[i].photoUrl, friends[i].score, friends[i].name);
				uiLevelFriends.Add(uiLevelFriend);
			}
		};

		// Hiding first aborts any earlier request and removes the entries left from an earlier
		// Show.
		Hide();
		getLevelFriendsRequest = NetworkController.Instance.GetLevelFriends(levelIndex, getLevelFriendsAction);
	}

	public void Hide() {
		if(getLevelFriendsRequest != null) {
			getLevelFriendsRequest.Abort();
			getLevelFriendsRequest = null;
		}

		for(int i = 0; i < uiLevelFriends.Count; i++)
			Destroy(uiLevelFriends[i].gameObject);
		uiLevelFriends.Clear();

		gameObject.SetActive(false);
	}
}
