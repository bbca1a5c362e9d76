/*
 * Keeps a single persistent MonoBehaviour that talks to the game server and the VK plugin for
 * login, guest and VK registration, level sync, friend lists, invites and promo codes. Each server
 * call builds a UnityWebRequest, runs it through the Request coroutine, then in its callback
 * checks the transport error, decodes the JSON into a Hashtable and reads its "code" and "data"
 * fields. Calls that block the UI show the loading window first and hide it when the response
 * arrives. Account and progress state lives in the static Player and LevelManager, which
 * SetUserData wipes and refills from server data, and Player.SessionKey from that step is sent by
 * every later call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using com.playGenesis.VkUnityPlugin;

public class NetworkController : MonoBehaviour
{
	/// <summary>
	/// Set either by Awake when the component already sits in a scene, or lazily by the Instance
	/// getter.
	/// </summary>
	private static NetworkController instance;

	public static NetworkController Instance
	{
		get
		{
			// With no instance, a new object kept alive with DontDestroyOnLoad is created, so
			// later scene loads do not destroy it.
			if (instance == null)
			{
				GameObject gameObject = new GameObject("SocialController");
				DontDestroyOnLoad(gameObject);
				instance = gameObject.AddComponent<NetworkController>();
			}

			return instance;
		}
	}

	private void Awake()
	{
		// A second NetworkController awaking while one is already set leaves the existing instance
		// in place.
		if (instance == null)
		{
			instance = this;
		}
	}

	public void LoginVk(Action callback)
	{
		LoadingWindow loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();
		ErrorWindow errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();

		loadingWindow.Show(false);

		// An empty stored token means VK login must run first; with a token the flow goes straight
		// to server registration.
		if (string.IsNullOrEmpty(VkApi.CurrentToken.access_token))
		{
			// Clearing VK events before subscribing stops handlers from earlier LoginVk calls from
			// firing again on this login.
			VkApi.VkApiInstance.ClearEvents();

			VkApi.VkApiInstance.LoggedIn += () => {

				loadingWindow.Hide(false);

				// If LoggedIn fires but the token is still empty, the loading window is hidden and
				// nothing else happens, so the callback is not invoked.
				if (!string.IsNullOrEmpty(VkApi.CurrentToken.access_token))
				{
					errorWindow.Hide(false);

					RegistrationUserVk(VkApi.CurrentToken.access_token, callback);
				}
			};

			VkApi.VkApiInstance.AccessDenied += (sender, e) => {

				loadingWindow.Hide(false);

				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка", e.error_msg, false);
			};

			// Login is called after both handlers are attached so that neither outcome is missed.
			VkApi.VkApiInstance.Login();
		}
		else
		{
			RegistrationUserVk(VkApi.CurrentToken.access_token, callback);
		}
	}

	public void LogoutVk(Action callback)
	{
		VkApi.VkApiInstance.Logout();

		// Logging out drops all local progress and the found hidden words, then resets each word's
		// status to false before saving, so the next login starts from an empty state.
		Player.Wipe();
		LevelManager.Wipe();
		HiddenManager.Instance.foundWords.Clear();
		foreach (string word in HiddenManager.Instance.words)
			HiddenManager.Instance.SetStatus(word, false);

		PlayerPrefs.Save();

		if (callback != null)
			callback();
	}

	public void RegistrationUserGuest(Action callback)
	{
		LoadingWindow loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();
		ErrorWindow errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();

		loadingWindow.Show(false);

		UnityWebRequest request = UnityWebRequest.Get("https://game-api.example/api.php?cmd=users.guest");
		StartCoroutine(Request(request, (response) => {

			// The loading window is hidden before any check, so every exit path below, including a
			// silent return on bad JSON, leaves it closed.
			loadingWindow.Hide(false);

			if (request.isError)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка", request.error, false);
				return;
			}

			Hashtable responseHashtable = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;

			if (responseHashtable == null)
				return;

			int code = (int)responseHashtable["code"];
			
			// Codes above zero are server errors shown with their code and message, and any other
			// code is treated as success.
			if (code > 0)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка: " + responseHashtable["code"].ToString(), responseHashtable["message"].ToString(), false);
				return;
			}

			Hashtable data = responseHashtable["data"] as Hashtable;

			// SetUserData replaces all local player and level state with the new guest account
			// before the callback runs.
			SetUserData(data);

			if(callback != null)
				callback();
		}));
	}

	private void RegistrationUserVk(string accessToken, Action callback)
	{
		LoadingWindow loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();
		ErrorWindow errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
		MessageWindow messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();

		loadingWindow.Show(false);

		WWWForm form = new WWWForm();
		form.AddField("access_token", accessToken);

		// A guest's existing session key is sent along with the VK token, so the server receives
		// the current session as well as the VK account.
		if(!string.IsNullOrEmpty(Player.SessionKey))
		{
			form.AddField("session_key", Player.SessionKey);
		}

		UnityWebRequest request = UnityWebRequest.Post("https://game-api.example/api.php?cmd=users.completeVk", form);
		StartCoroutine(Request(request, (response) => {

			loadingWindow.Hide(false);

			if (request.isError)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка", request.error, false);
				return;
			}

			Hashtable responseHashtable = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;

			if (responseHashtable == null)
				return;

			int code = (int)responseHashtable["code"];
			
			if (code > 0)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка: " + responseHashtable["code"].ToString(), responseHashtable["message"].ToString(), false);
				return;
			}

			Hashtable data = responseHashtable["data"] as Hashtable;
			
			// A Player.Id of 0 means there is no local account yet, so server data is taken as is.
			if(Player.Id == 0)
			{
				SetUserData(data);

				// This check runs after SetUserData has reloaded levels from the response, so the
				// VK login bonus depends on level 2 being open in the loaded data.
				if (LevelManager.GetLevelIsOpen(2))
				{
					Player.Coins += Config.COINS_SOCIAL_LOGIN;
				}

				if (callback != null)
					callback();
			}
			else
			{
				// A different id means the VK account belongs to another saved player; local
				// progress is kept unless the user presses OK, and on cancel the callback is never
				// called.
				if(Player.Id != (int)data["id"])
				{
					messageWindow.clickCancelButtonEvent += () => messageWindow.Hide(true);
					messageWindow.clickOkButtonEvent += () => {
						messageWindow.Hide(true);
						SetUserData(data);

						if (callback != null)
							callback();
					};
					messageWindow.Show("Внимание!", "Этот аккаунт был использован на другом устройстве. Текущий прогресс игры будет потерян. Хочешь загрузить сохраненные данные?", false);
				}
				else
				{
					// With the same account, the bonus is granted only while no access token is
					// stored yet, which limits it to the first VK link of this player.
					if (string.IsNullOrEmpty(Player.AccessToken))
						Player.Coins += Config.COINS_SOCIAL_LOGIN;

					// Only profile fields are updated here, so local level progress is not wiped.
					Player.AccessToken = (string)data["access_token"];
					Player.Name =  (string)data["name"];
					Player.PhotoUrl = (string)data["photo_url"];

					PlayerPrefs.Save();

					if (callback != null)
					{
						callback();
					}
				}
			}		
		}));
	}

	public void UploadLevels(Action callback = null)
	{
		ArrayList levelUploads = new ArrayList();

		// Levels are 1-based and LEVEL_COUNT is inclusive; only open levels not yet marked as
		// synced are gathered.
		for (int i = 1; i <= LevelManager.LEVEL_COUNT; i++)
		{
			if(LevelManager.GetLevelIsOpen(i) && !LevelManager.GetLevelIsSync(i))
			{
				Hashtable levelHashtable = new Hashtable();
				levelHashtable.Add("id", i);
				levelHashtable.Add("stars", LevelManager.GetLevelStars(i));
				levelHashtable.Add("score", LevelManager.GetLevelBestScore(i));
				
				levelUploads.Add(levelHashtable);
			}
		}

		// With nothing to upload, the method returns before any request, and the callback is not
		// invoked.
		if (levelUploads.Count == 0)
			return;

		string levelUploadsString = JSON.JsonEncode(levelUploads);

		WWWForm form = new WWWForm();
		form.AddField("session_key", Player.SessionKey);
		form.AddField("levels", levelUploadsString);

		UnityWebRequest request = UnityWebRequest.Post("https://game-api.example/api.php?cmd=users.setLevels", form);
		StartCoroutine(Request(request, (response) => {

			if (request.isError)
				return;

			Hashtable responseHashtable = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;

			if (responseHashtable == null)
				return;

			int code = (int)responseHashtable["code"];
			
			// On any failure levels stay unsynced, so the next UploadLevels call sends them again,
			// and the callback runs only on success.
			if (code != 0)
				return;

			// Only the levels in this upload are marked as synced, using the ids stored in each
			// Hashtable.
			for (int i = 0; i < levelUploads.Count; i++)
			{
				Hashtable levelHashtable = (Hashtable)levelUploads[i];

				int levelId = (int)levelHashtable["id"];
				LevelManager.SetLevelIsSync(levelId, true);
			}

			if(callback != null)
				callback();
		}));
	}

	/// <summary>
	/// The request is returned so the caller can hold on to it, while the friend list reaches the
	/// callback only when both the request and the server code succeed.
	/// </summary>
	public UnityWebRequest GetMapFriends(Action<List<Friend>> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("session_key", Player.SessionKey);

		UnityWebRequest request = UnityWebRequest.Post("https://game-api.example/api.php?cmd=users.getMapFriends", form);
		StartCoroutine(Request(request, (response) => {

			if (request.isError)
				return;

			Hashtable responseHashtable = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;

			if (responseHashtable == null)
				return;

			int code = (int)responseHashtable["code"];

			if (code != 0)
				return;

			Hashtable data = responseHashtable["data"] as Hashtable;
			ArrayList friends = data["friends"] as ArrayList;
			List<Friend> resultFriends = new List<Friend>();

			for (int i = 0; i < friends.Count; i++)
			{
				Hashtable friendHashtable = friends[i] as Hashtable;

				Friend friend = new Friend();
				friend.name = friendHashtable["name"].ToString();
				friend.photoUrl = friendHashtable["photo_url"].ToString();
				// Map friends carry the level they have reached, not a score.
				friend.currLevelId = (int)friendHashtable["level_id"];

				resultFriends.Add(friend);
			}

			if (callback != null)
				callback(resultFriends);
		}));

		return request;
	}

	public UnityWebRequest GetLevelFriends(int levelIndex, Action<List<Friend>> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("session_key", Player.SessionKey);
		form.AddField("level_id", levelIndex);

		UnityWebRequest request = UnityWebRequest.Post("https://game-api.example/api.php?cmd=users.getLevelFriends", form);
		StartCoroutine(Request(request, (response) => {

			if (request.isError)
				return;

			Hashtable responseHashtable = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;

			if (responseHashtable == null)
				return;

			int code = (int)responseHashtable["code"];

			if (code != 0)
				return;

			Hashtable data = responseHashtable["data"] as Hashtable;
			ArrayList friends = data["friends"] as ArrayList;
			List<Friend> resultFriends = new List<Friend>();

			for (int i = 0; i < friends.Count; i++)
			{
				Hashtable friendHashtable = friends[i] as Hashtable;

				Friend friend = new Friend();
				friend.name = friendHashtable["name"].ToString();
				friend.photoUrl = friendHashtable["photo_url"].ToString();
				// Level friends carry their score on the requested level, not their current level.
				friend.score = (int)friendHashtable["score"];

				resultFriends.Add(friend);
			}

			if (callback != null)
				callback(resultFriends);
		}));

		return request;
	}

	public void UseCode(string code)
	{
		ErrorWindow errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();
		LoadingWindow loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();

		loadingWindow.Show(false);

		WWWForm form = new WWWForm();
		form.AddField("session_key", Player.SessionKey);
		form.AddField("code", code);

		UnityWebRequest request = UnityWebRequest.Post("https://game-api.example/api.php?cmd=users.useCode", form);
		StartCoroutine(Request(request, (response) => {

			loadingWindow.Hide(false);

			if (request.isError)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка", request.error, false);
				return;
			}

			Hashtable responseHashtable = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;

			if (responseHashtable == null)
				return;

			int responseCode = (int)responseHashtable["code"];

			// Any positive code is shown as one fixed promo-code error, whatever message the
			// server sent.
			if (responseCode > 0)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка", "Промо-код недействителен или уже использован", false);
				return;
			}

			Hashtable data = responseHashtable["data"] as Hashtable;

			int type = (int)data["type"];

			MessageWindow messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
			// The OK handler is attached before the switch, and a type not listed below shows no
			// message.
			messageWindow.clickOkButtonEvent += () => messageWindow.Hide(true);

			switch (type)
			{
				case 0: // coins 50
					Player.Coins += 50;
					WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
					messageWindow.Show("Промо-код активирован", "Получено:\n+50 монет", true);
					break;

				case 1: // coins 100
					Player.Coins += 100;
					WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);
					messageWindow.Show("Промо-код активирован", "Получено:\n+100 монет", true);
					break;

				case 2:	// energy inf 24h + remove ads
					{
						// An EndDateEnergyInfinity of 0 while infinity is on means it is
						// permanent, and that case is skipped; otherwise the time is added to an
						// existing end date, or to now when no end date is set.
						if (!Player.IsEnergyInfinity || Player.EndDateEnergyInfinity != 0)
						{
							Player.IsEnergyInfinity = true;

							if(Player.EndDateEnergyInfinity == 0)
								Player.EndDateEnergyInfinity = DateTime.UtcNow.AddHours(24).Ticks;
							else
								Player.EndDateEnergyInfinity = new DateTime(Player.EndDateEnergyInfinity).AddHours(24).Ticks;

							WindowManager.Instance.GetTopBar().SetEnergyInfinty();
						}

						Player.IsShowAds = false;

						messageWindow.Show("Промо-код активирован", "Получено:\nбезлимитные жизни на один день,\nотключение рекламы", true);
					}
					break;

				case 3:	// energy inf 1w + remove ads
					{
						// Same rule as the one-day code, with seven days added instead of 24
						// hours.
						if (!Player.IsEnergyInfinity || Player.EndDateEnergyInfinity != 0)
						{
							Player.IsEnergyInfinity = true;

							if (Player.EndDateEnergyInfinity == 0)
								Player.EndDateEnergyInfinity = DateTime.UtcNow.AddDays(7).Ticks;
							else
								Player.EndDateEnergyInfinity = new DateTime(Player.EndDateEnergyInfinity).AddDays(7).Ticks;

							WindowManager.Instance.GetTopBar().SetEnergyInfinty();
						}

						Player.IsShowAds = false;

						messageWindow.Show("Промо-код активирован", "Получено:\nбезлимитные жизни на неделю,\nотключение рекламы", true);
					}
					break;

				case 4:	// energy inf permanently + remove ads
					// Setting the end date to 0 with infinity on marks energy as permanent, and
					// this replaces any running timed period.
					Player.IsEnergyInfinity = true;
					Player.EndDateEnergyInfinity = 0;

					WindowManager.Instance.GetTopBar().SetEnergyInfinty();

					Player.IsShowAds = false;

					messageWindow.Show("Промо-код активирован", "Получено:\nбезлимитные жизни навсегда,\nотключение рекламы", true);
					break;

				case 5:	// starter pack
					// The starter pack applies the same 24-hour extension as type 2, then adds one
					// of each boost and 30 coins.
					if (!Player.IsEnergyInfinity || Player.EndDateEnergyInfinity != 0)
					{
						Player.IsEnergyInfinity = true;

						if (Player.EndDateEnergyInfinity == 0)
							Player.EndDateEnergyInfinity = DateTime.UtcNow.AddHours(24).Ticks;
						else
							Player.EndDateEnergyInfinity = new DateTime(Player.EndDateEnergyInfinity).AddHours(24).Ticks;
					}

					Player.IsShowAds = false;

					WindowManager.Instance.GetTopBar().SetEnergyInfinty();

					Player.BoostSwap++;
					Player.BoostBreak++;
					Player.BoostRemove++;
					Player.BoostFind++;

					Player.Coins += 30;
					// The flag records the starter pack as owned even though it came from a promo
					// code.
					Player.IsPurchasedStarterPack = true;

					WindowManager.Instance.GetTopBar().SetCoins(Player.Coins, true);

					messageWindow.Show("Промо-код активирован", "Получено:\nнабор новичка", true);
					break;
			}
		}));
	}

	public void GetFriends(Action<List<Friend>> callback)
	{
		LoadingWindow loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();
		ErrorWindow errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();

		loadingWindow.Show(false);

		WWWForm form = new WWWForm();
		form.AddField("session_key", Player.SessionKey);

		UnityWebRequest request = UnityWebRequest.Post("https://game-api.example/api.php?cmd=users.getFriends", form);
		StartCoroutine(Request(request, (response) => {

			loadingWindow.Hide(false);

			if (request.isError)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка", request.error, false);
				return;
			}

			Hashtable responseHashtable = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;

			if (responseHashtable == null)
				return;

			int code = (int)responseHashtable["code"];
			
			// Code 4000 means the VK key stored on the server has expired; closing the error logs
			// out of VK, logs in again and reloads the map scene once login and registration
			// succeed.
			if (code == 4000)
			{
				errorWindow.clickCloseButtonEvent += () => {

					VkApi.VkApiInstance.Logout();

					LoginVk(() => {

						SceneController.Instance.LoadScene("Scenes/MapScene", true);
					});

					errorWindow.Hide(true);
				};
				errorWindow.Show("Ошибка: " + responseHashtable["code"].ToString(), "Авторизационный ключ vk.com устарел, необходимо повторно войти под профилем социальной сети", false);
				return;
			}

			if (code > 0)
			{
				errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
				errorWindow.Show("Ошибка: " + responseHashtable["code"].ToString(), responseHashtable["message"].ToString(), false);
				return;
			}

			Hashtable data = responseHashtable["data"] as Hashtable;
			ArrayList friends = data["friends"] as ArrayList;		
			List<Friend> resultFriends = new List<Friend>();

			// The loop starts at index 1, so the first element of friends is not turned into a
			// Friend.
			for (int i = 1; i < friends.Count; i++)
			{
				Hashtable friendHashtable = friends[i] as Hashtable;

				Friend friend = new Friend();
				// Unlike the map and level lists, these entries use VK profile fields and carry
				// the VK user id used by InviteFriend.
				friend.id = (int)friendHashtable["uid"];
				friend.name = friendHashtable["first_name"].ToString() + " " + friendHashtable["last_name"].ToString();
				friend.photoUrl = friendHashtable["photo_50"].ToString();

				resultFriends.Add(friend);
			}

			if (callback != null)
				callback(resultFriends);
		}));
	}

	public void InviteFriend(int id, Action callback)
	{
		LoadingWindow loadingWindow = WindowManager.Instance.GetWindow<LoadingWindow>();
		ErrorWindow errorWindow = WindowManager.Instance.GetWindow<ErrorWindow>();

		loadingWindow.Show(false);

		string text = "Присоединяйся ко мне!";

		// The invite is sent straight through the VK plugin as an apps.sendRequest call, with no
		// request to the game server.
		VKRequest request = new VKRequest()
		{
			url = "apps.sendRequest?" + "user_id=" + id.ToString() + "&text=" + text + "&type=invite&name=friendInvite",
			CallBackFunction = new Action<VKRequest>(delegate (VKRequest r) {

				loadingWindow.Hide(false);

				// A non-null error on the VK request shows its message, and the callback runs only
				// when there is no error.
				if (r.error != null)
				{
					errorWindow.clickCloseButtonEvent += () => errorWindow.Hide(true);
					errorWindow.Show("Ошибка", r.error.error_msg, false);
					return;
				}

				if (callback != null)
					callback();
			})
		};

		VkApi.VkApiInstance.Call(request);
	}

	private void SetUserData(Hashtable data)
	{
		// Wiping first makes the server data the only source, so no local level or account state
		// survives a registration or account switch.
		Player.Wipe();
		LevelManager.Wipe();

		Player.Id = (int)data["id"];
		// id and session_key are read without a key check, while token, name and photo are applied
		// only when the response contains them.
		Player.SessionKey = (string)data["session_key"];

		if (data.ContainsKey("access_token"))
			Player.AccessToken = (string)data["access_token"];

		if (data.ContainsKey("name"))
			Player.Name = (string)data["name"];

		if (data.ContainsKey("photo_url"))
			Player.PhotoUrl = (string)data["photo_url"];

		ArrayList levels = data["levels"] as ArrayList;
		if (levels != null && levels.Count > 0)
		{
			for (int i = 0; i < levels.Count; i++)
			{
				Hashtable levelHashtable = levels[i] as Hashtable;

				// Each level from the server is opened and marked as synced, so UploadLevels will
				// not send it back.
				LevelManager.SetLevelIsOpen((int)levelHashtable["id"], true);
				LevelManager.SetLevelStars((int)levelHashtable["id"], (int)levelHashtable["stars"]);
				LevelManager.SetLevelBestScore((int)levelHashtable["id"], (int)levelHashtable["score"]);
				LevelManager.SetLevelIsSync((int)levelHashtable["id"], true);

			}
		}

		// Saving persists the new account state before any caller's callback runs.
		PlayerPrefs.Save();
	}

	private IEnumerator Request(UnityWebRequest request, Action<UnityWebRequest> callback)
	{
		// Send is awaited in the coroutine, and the callback gets the same request whether it
		// failed or not, so each caller checks isError itself.
		yield return request.Send();

		if (callback != null)
			callback(request);
	}
}
