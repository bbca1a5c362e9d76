/*
 * Shows a scrollable list of friends fetched from the network and rewards coins for inviting one.
 * Showing destroys old rows; when the show animation ends, friends are requested and one row is
 * built per friend, its button reporting the friend's id. A successful invite removes the friend
 * and its row at the same index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendsWindow : Window
{
	[SerializeField] private ScrollRect scrollRect;
	[SerializeField] private GameObject inviteFriendPrefab;

	private List<Friend> friends = new List<Friend>();
	/// <summary>
	/// Kept parallel to friends, so the row at index i displays friends[i].
	/// </summary>
	private List<UiInviteFriend> uiInviteFriends = new List<UiInviteFriend>();

	public event Action clickCloseButtonEvent;

	public override void Show(bool animation = true)
	{
		base.Show(animation);

		for (int i = 0; i < uiInviteFriends.Count; i++)
		{
			Destroy(uiInviteFriends[i].gameObject);
		}
		uiInviteFriends.Clear();
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);
		// Hiding drops every subscriber, so whoever opens the window must subscribe again after
		// each show.
		clickCloseButtonEvent = null;
	}

	public override void OnEndShowAnimation()
	{
		base.OnEndShowAnimation();

		Action<List<Friend>> getFriendsOkEvent = (List<Friend> friends) =>
			{
				this.friends = friends;
				UpdateFriends();
			};

		NetworkController.Instance.GetFriends(getFriendsOkEvent);
	}

	public void OnClickCloseButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickCloseButtonEvent != null)
		{
			clickCloseButtonEvent();
		}
	}

	public void OnClickInviteButton(int id)
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		Action inviteFriendOkEvent = () =>
			{
				Player.Coins += Config.COINS_INVITE_FRIEND;
				WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);

				for (int i = 0; i < friends.Count; i++)
				{
					if (friends[i].id == id)
					{
						// Index i is valid here only because UpdateFriends added one row per
						// friend in the same order.
						Destroy(uiInviteFriends[i].gameObject);
						uiInviteFriends.RemoveAt(i);
						friends.RemoveAt(i);
						break;
					}
				}
			};

		NetworkController.Instance.InviteFriend(id, inviteFriendOkEvent);
	}

	private void UpdateFriends()
	{
		for (int i = 0; i < friends.Count; i++)
		{
			UiInviteFriend uiInviteFriend = Instantiate(inviteFriendPrefab).GetComponent<UiInviteFriend>();
			uiInviteFriend.transform.SetParent(scrollRect.content);
			uiInviteFriend.Show(friends[i].id, friends[i].photoUrl, friends[i].name);
			uiInviteFriend.clickButtonEvent += OnClickInviteButton;
			uiInviteFriends.Add(uiInviteFriend);
		}
	}
}
