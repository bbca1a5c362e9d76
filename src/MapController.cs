/*
 * Runs the world map screen. On start it sets up music, the top bar and the starter pack button,
 * reveals map sections up to the pack of the furthest open level, requests friends' levels to
 * place their avatars, and scrolls to the current level. Hidden words found since the last visit
 * are instead revealed by a coroutine that blocks input, scrolls to each word's marker in turn,
 * then returns to the current level. All scrolling goes through one conversion from a content y to
 * a clamped normalized scroll value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MapController : MonoBehaviour
{
	[SerializeField] private Canvas mapCanvas;
	[SerializeField] private ScrollRect mapScrollRect;
	[SerializeField] private MapLevel[] mapLevels;
	[SerializeField] private Image fogWarImage;
	[SerializeField] private GameObject shipGameObject;
	[SerializeField] private GameObject ship2GameObject;
	
	[SerializeField] private GameObject mapFriendPrefab;
	
	[SerializeField] private GameObject[] mapGameObjects;
	
	/// <summary>
	/// Kept so OnDestroy can abort the friends request if the map goes away first.
	/// </summary>
	private UnityWebRequest getMapFriendsRequest;
	
	private List<Friend> friends = new List<Friend>();
	private List<UiMapFriend> uiMapFriends = new List<UiMapFriend>();
	
	[SerializeField] private UiHidden[] uiHiddens;
	
	[SerializeField] private GameObject starterPackButtonGameObject;
	
	void OnDestroy()
	{
		if (getMapFriendsRequest != null)
		{
			getMapFriendsRequest.Abort();
		}
	}
	
	void Start()
	{
		if (!AudioManager.Instance.IsPlayMusic())
		{
			AudioManager.Instance.PlayMusic(Config.MUSIC_MENU, true, 16);
		}
		
		mapCanvas.worldCamera = CameraController.currCamera;
		
		WindowManager.Instance.GetTopBar().Show(true);
		starterPackButtonGameObject.SetActive(!Player.IsPurchasedStarterPack);
		
		int lastOpenLevelIndex = LevelManager.GetLastOpenLevelIndex();
		int lastOpenPackIndex = LevelManager.GetPackIndex(lastOpenLevelIndex);
		// Fog and sections follow the pack of the furthest open level, not the current one.
		UpdateFogWar(lastOpenPackIndex);
		
		if (lastOpenLevelIndex > 55)
		{
			shipGameObject.SetActive(false);
			ship2GameObject.SetActive(true);
		}
		else
		{
			shipGameObject.SetActive(true);
			ship2GameObject.SetActive(false);
		}
		
		NetworkController.Instance.UploadLevels(null);
		
		if (!string.IsNullOrEmpty(Player.AccessToken))
		{
			System.Action<List<Friend>> onFriends = (List<Friend> friends) =>
			{
				this.friends = friends;
				UpdateFriendPositions();
			};
			getMapFriendsRequest = NetworkController.Instance.GetMapFriends(onFriends);
		}
		
		for (int i = 0; i < uiHiddens.Length; i++)
		{
			// Words unlocked and already revealed earlier are shown at once; words found since
			// then stay hidden until HiddenAnimation reveals them.
			if (HiddenManager.Instance.GetStatus(uiHiddens[i].word) && !HiddenManager.Instance.foundWords.Contains(uiHiddens[i].word))
			{
				uiHiddens[i].Show(false);
			}
			else
			{
				uiHiddens[i].Hide();
			}
		}
		
		// The animation does its own scrolling and ends on the current level, so the direct jump
		// is needed only when nothing is pending.
		if (HiddenManager.Instance.foundWords.Count > 0)
		{
			StartCoroutine(HiddenAnimation());
		}
		else
		{
			mapScrollRect.verticalNormalizedPosition = GetScrollPosition(LevelManager.CurrLevelIndex);
		}
		
		if (!Player.IsRateApp && !RateWindow.isShowRateApp && lastOpenLevelIndex > 5)
		{
			WindowManager.Instance.GetWindow<RateWindow>().Show();
		}
	}
	
	public void OnClickShopButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);
		
		ShopWindow shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
		shopWindow.clickCloseButtonEvent += () => shopWindow.Hide();
		shopWindow.Show();
	}
	
	public void OnClickSpinnerButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);
		
		SpinnerWindow spinnerWindow = WindowManager.Instance.GetWindow<SpinnerWindow>();
		spinnerWindow.clickCloseButtonEvent += () => spinnerWindow.Hide();
		spinnerWindow.Show();
	}
	
	public void OnClickInviteFriendsButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);
		
		InviteFriendsWindow inviteFriendsWindow = WindowManager.Instance.GetWindow<InviteFriendsWindow>();
		inviteFriendsWindow.clickCloseButtonEvent += () => inviteFriendsWindow.Hide();
		inviteFriendsWindow.Show();
	}
	
	public void OnClickStarterPackButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);
		
		StarterPackWindow starterPackWindow = WindowManager.Instance.GetWindow<StarterPackWindow>();
		// Closing rechecks the purchase flag, so the button disappears if the pack was bought
		// meanwhile.
		starterPackWindow.clickCloseButtonEvent += () =>
		{
			starterPackWindow.Hide();
			starterPackButtonGameObject.SetActive(!Player.IsPurchasedStarterPack);
		};
		starterPackWindow.Show();
	}
	
	private void UpdateFogWar(int lastPackOpenIndex)
	{
		// Clamped so the activation loop cannot run past the array; e.g. pack 5 with four sections
		// turns on all four.
		if (lastPackOpenIndex > mapGameObjects.Length)
			lastPackOpenIndex = mapGameObjects.Length;
		
		// Packs 1 and 2 set the fog's height to the content height minus a fixed amount; any other
		// value, including 0 or a clamped 3, hides the fog.
		switch (lastPackOpenIndex)
		{
			case 1:
				fogWarImage.rectTransform.sizeDelta = new Vector2(0, mapScrollRect.content.rect.height - 3415f);
				break;
			
			case 2:
				fogWarImage.rectTransform.sizeDelta = new Vector2(0, mapScrollRect.content.rect.height - 7501f);
				break;

			default:
				fogWarImage.gameObject.SetActive(false);
				break;
		}
		
		// Everything is switched off first, so only the first lastPackOpenIndex sections end up
		// active whatever the scene held.
		for (int i = 0; i < mapGameObjects.Length; i++)
		{
			mapGameObjects[i].SetActive(false);
		}
		
		for (int i = 0; i < lastPackOpenIndex; i++)
		{
			mapGameObjects[i].SetActive(true);
		}
	}
	
	[ContextMenu("TestScrollTo")]
	private void TestScrollTo()
	{
		// Integer Random.Range excludes its upper bound, giving 1 to mapLevels.Length - 1.
		int i = Random.Range(1, mapLevels.Length);
		mapScrollRect.verticalNormalizedPosition = GetScrollPosition(i);
	}
	
	public void StopScroll()
	{
		mapScrollRect.StopMovement();
	}
	
	private void UpdateFriendPositions()
	{
		for (int i = 0; i < friends.Count; i++)
		{
			// currLevelId is 1-based; ids outside the map are skipped.
			if (friends[i].currLevelId < 1 || friends[i].currLevelId > mapLevels.Length)
				continue;
			
			// Counts later friends on the same level: the last gets 0, the one before 1, the one
			// before that 2, and any earlier ones 3 or more, so they are skipped.
			int duplicateCounter = 0;
			for (int j = i + 1; j < friends.Count; j++)
			{
				if (friends[i].currLevelId == friends[j].currLevelId)
				{
					duplicateCounter++;
				}
			}
			
			if (duplicateCounter > 2)
				continue;
			
			var uiMapFriend = Instantiate(mapFriendPrefab).GetComponent<UiMapFriend>();
			uiMapFriend.transform.SetParent(mapScrollRect.content);
			uiMapFriend.transform.localScale = Vector3.one;
			
			// With three friends on a level, counter 2 sits right and below, 1 left and below, and
			// 0 on the level; Show gets 1 for the offset pair and 0 for the centred one.
			if (duplicateCounter == 2)
			{
				uiMapFriend.transform.localPosition = mapLevels[friends[i].currLevelId - 1].transform.localPosition + new Vector3(35, -16, 0);
				uiMapFriend.Show(friends[i].photoUrl, 1);
			}
			else if (duplicateCounter == 1)
			{
				uiMapFriend.transform.localPosition = mapLevels[friends[i].currLevelId - 1].transform.localPosition + new Vector3(-35, -16, 0);
				uiMapFriend.Show(friends[i].photoUrl, 1);
			}
			else
			{
				uiMapFriend.transform.localPosition = mapLevels[friends[i].currLevelId - 1].transform.localPosition;
				uiMapFriend.Show(friends[i].photoUrl, 0);
			}
			
			uiMapFriends.Add(uiMapFriend);
		}
	}
	
	private float GetScrollPosition(int levelIndex)
	{
		// Level 1 and below map to the bottom of the range; indices past the end use the last
		// level.
		if (levelIndex <= 1)
			return 0;
		
		if (levelIndex >= mapLevels.Length)
		{
			levelIndex = mapLevels.Length - 1;
		}
		
		return GetScrollPosition(mapLevels[levelIndex].RectTransform.anchoredPosition.y);
	}
	
	private float GetScrollPosition(float y)
	{
		// Subtracts half the viewport height and divides by the scrollable span, so y lands
		// mid-viewport; e.g. content 10000, viewport 2000, y 5000 gives 4000 / 8000 = 0.5, then
		// clamped to 0..1.
		float value = (1f / (mapScrollRect.content.rect.height - mapScrollRect.viewport.rect.height)) * (y - (mapScrollRect.viewport.rect.height / 2f));
		
		if (value < 0)
			value = 0;
		
		else if (value > 1)
			value = 1;
		
		return value;
	}
	
	IEnumerator HiddenAnimation()
	{
		// Input stays off for the whole sequence, so taps cannot interrupt the scrolling.
		var eventSystem = GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();
		eventSystem.enabled = false;
		
		bool first = true;
		float targetScrollPosition = 0;
		
		while (HiddenManager.Instance.foundWords.Count > 0)
		{
			UiHidden uiHidden = null;
			
			// Если текстуру нашли, то найти в интерфейсе
			for (int i = 0; i < uiHiddens.Length; i++)
			{
				// When several pending words match, the last one in uiHiddens is taken.
				if (HiddenManager.Instance.foundWords.Contains(uiHiddens[i].word))
				{
					uiHidden = uiHiddens[i];
				}
			}
			
			// Leaves the loop when pending words have no marker on the map, which would otherwise
			// repeat forever.
			if (uiHidden == null)
				break;
			
			// Adds the parent's anchored y to the marker's own to get its height within the map.
			targetScrollPosition = GetScrollPosition(uiHidden.RectTransform.anchoredPosition.y + uiHidden.transform.parent.GetComponent<RectTransform>().anchoredPosition.y);
			
			// Если первый раз, то не плавная анимация
			if (first)
			{
				mapScrollRect.verticalNormalizedPosition = targetScrollPosition;
				yield return new WaitForSeconds(1.5f);
			}
			else
			{
				yield return ScrollTo(targetScrollPosition);
			}
			
			uiHidden.Show(true);
			// Removing the word is what moves the loop on to the next pending one.
			HiddenManager.Instance.foundWords.Remove(uiHidden.word);
			yield return new WaitForSeconds(2f);
			
			first = false;
		}
		
		// Возврат назад
		
		targetScrollPosition = GetScrollPosition(LevelManager.CurrLevelIndex);
		yield return ScrollTo(targetScrollPosition);
		
		eventSystem.enabled = true;
	}
	
	IEnumerator ScrollTo(float targetScrollPosition)
	{
		// Each frame covers speed * deltaTime of the remaining distance, e.g. 2 * 0.016 = 3.2%, so
		// motion slows near the target.
		float speed = 2;
		
		while (true)
		{
			mapScrollRect.verticalNormalizedPosition = Mathf.Lerp(mapScrollRect.verticalNormalizedPosition, targetScrollPosition, speed * Time.deltaTime);
			
			// The ease alone only approaches the target, so it stops within 0.001 of it.
			if (mapScrollRect.verticalNormalizedPosition > targetScrollPosition - 0.001f && mapScrollRect.verticalNormalizedPosition < targetScrollPosition + 0.001f)
				break;
			
			yield return null;
		}
	}
}
