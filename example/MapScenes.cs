// The Start, Map and Cartoon scenes, as the scene files hold them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both the map height and the pack edges below are in content units of the map's scroll view.
/// </summary>
public static class MapScenes
{
	/// <summary>
	/// This is the height of the scroll content and of each pack panel.
	/// </summary>
	const float MAP_HEIGHT = 10000f;
	// Where each pack of the map begins and ends: the fog's edges in MapController.
	static readonly float[] PACK_EDGES = { 0f, 3415f, 7501f, MAP_HEIGHT };

	/// <summary>
	/// The Start scene has no top bar; its two buttons call StartController.
	/// </summary>
	public static void StartScene()
	{
		Camera camera = Kit.Camera();
		GameObject canvas = Kit.Canvas("Canvas", camera);
		Kit.EventSystem();
		StartController startController = Kit.Go("StartController").AddComponent<StartController>();
		Kit.Button("VkButton", canvas, startController, "OnClickVkButton");
		Kit.Button("GuestButton", canvas, startController, "OnClickGuestButton");
		Windows.Manager(canvas, false, Windows.Loading(canvas), Windows.Error(canvas), Windows.Message(canvas));
	}

	public static void MapScene()
	{
		Camera camera = Kit.Camera();
		GameObject canvas = Kit.Canvas("Canvas", camera);
		Kit.EventSystem();

		GameObject mapCanvas = Kit.Canvas("MapCanvas", camera);
		ScrollRect mapScrollRect = Windows.ScrollRect(mapCanvas, "Map", MAP_HEIGHT);
		mapScrollRect.viewport.sizeDelta = new Vector2(540f, 960f);
		GameObject content = mapScrollRect.content.gameObject;

		// The three pack panels all cover the whole map height at the same position; each level is
		// placed within its own pack's vertical band from PACK_EDGES.
		GameObject[] packs = new GameObject[3];
		for (int i = 0; i < packs.Length; i++)
			packs[i] = Kit.Ui("Pack" + (i + 1), content, 0f, 0f, 540f, MAP_HEIGHT);

		MapLevel[] mapLevels = new MapLevel[LevelManager.LEVEL_COUNT];
		for (int i = 0; i < mapLevels.Length; i++)
		{
			int index = i + 1;
			// With four entries in PACK_EDGES, packIndex can be at most 2, which requires
			// LEVEL_COUNT to be no more than 3 × PACK_LEVEL_COUNT.
			int packIndex = i / LevelManager.PACK_LEVEL_COUNT;
			// The step is the pack's band height divided by the number of levels per pack; pack
			// 0's band is 3415 tall.
			float step = (PACK_EDGES[packIndex + 1] - PACK_EDGES[packIndex]) / LevelManager.PACK_LEVEL_COUNT;
			// The y value places level i at the middle of its slot, and the x value alternates
			// with even level numbers at 80 and odd at -80. For example, with 10 levels per pack,
			// pack 0's step is 341.5 and level 1 sits at -80, 170.75.
			GameObject go = Kit.Ui("MapLevel" + index, packs[packIndex], (index % 2 == 0 ? 80f : -80f), PACK_EDGES[packIndex] + step * (i % LevelManager.PACK_LEVEL_COUNT + 0.5f));
			MapLevel mapLevel = go.AddComponent<MapLevel>();
			Kit.Set(mapLevel, "levelIndex", index);
			Kit.Set(mapLevel, "numberText", Kit.Text("Level" + index + "Number", go));
			Kit.Set(mapLevel, "starGameObjects", new[] { Kit.Image("Star1", go, "star_on").gameObject, Kit.Image("Star2", go, "star_on").gameObject, Kit.Image("Star3", go, "star_on").gameObject });
			Kit.Set(mapLevel, "lockGameObject", Kit.Image("Lock", go, "lock").gameObject);
			Kit.Button("Level" + index, go, mapLevel, "OnClickButton");
			mapLevels[i] = mapLevel;
		}

		// A marker is made for each hidden word except the one excluded by the literal; this reads
		// HiddenManager.Instance, so it must be loaded before the scene is built.
		string[] hiddenWords = HiddenManager.Instance.words.Where(w => w != "лодка").ToArray();
		UiHidden[] uiHiddens = new UiHidden[hiddenWords.Length];
		for (int i = 0; i < hiddenWords.Length; i++)
		{
			// Every marker goes into pack 0 at x = 150, spaced 500 apart; for example, the third
			// word sits at y = 1400.
			GameObject go = Kit.Ui("Hidden_" + hiddenWords[i], packs[0], 150f, 400f + 500f * i);
			uiHiddens[i] = go.AddComponent<UiHidden>();
			uiHiddens[i].word = hiddenWords[i];
			Kit.Text("HiddenWord_" + hiddenWords[i], go, hiddenWords[i].ToUpper());
		}

		MapController mapController = Kit.Go("MapController").AddComponent<MapController>();
		Kit.Set(mapController, "mapCanvas", mapCanvas.GetComponent<Canvas>());
		Kit.Set(mapController, "mapScrollRect", mapScrollRect);
		Kit.Set(mapController, "mapLevels", mapLevels);
		Kit.Set(mapController, "fogWarImage", Kit.Image("FogWar", content, "fog_war"));
		Kit.Set(mapController, "shipGameObject", Kit.Image("Ship", content, "ship").gameObject);
		Kit.Set(mapController, "ship2GameObject", Kit.Image("Ship2", content, "ship2").gameObject);
		Kit.Set(mapController, "mapFriendPrefab", Kit.Prefab("MapFriend", go =>
		{
			UiMapFriend friend = go.AddComponent<UiMapFriend>();
			Kit.Set(friend, "bgSprites", Kit.Sprites("friend_bg", "friend_bg_small"));
			Kit.Set(friend, "bgImage", go.AddComponent<Image>());
			Kit.Set(friend, "photoRawImage", Kit.Ui("Photo", go).AddComponent<RawImage>());
		}, true));
		Kit.Set(mapController, "mapGameObjects", packs);
		Kit.Set(mapController, "uiHiddens", uiHiddens);

		// The button bar sits on the screen canvas, not the map canvas, so it stays in place while
		// the map scrolls.
		GameObject buttons = Kit.Ui("MapButtons", canvas, 0f, -400f, 540f, 100f);
		Kit.Button("ShopButton", buttons, mapController, "OnClickShopButton");
		Button spinnerButton = Kit.Button("SpinnerButton", buttons, mapController, "OnClickSpinnerButton");
		UiSpinnerButton uiSpinnerButton = spinnerButton.gameObject.AddComponent<UiSpinnerButton>();
		Kit.Set(uiSpinnerButton, "timerText", Kit.Text("SpinnerTimer", spinnerButton.gameObject));
		Animator alert = Kit.Animator(spinnerButton.gameObject);
		alert.AddClip("AlertAnimation", 1f, null, true);
		Kit.Set(uiSpinnerButton, "animator", alert);
		Kit.Set(uiSpinnerButton, "rectTransform", spinnerButton.GetComponent<RectTransform>());
		Kit.Button("InviteFriendsButton", buttons, mapController, "OnClickInviteFriendsButton");
		// MapController receives the starter pack button's GameObject, not the Button component.
		Kit.Set(mapController, "starterPackButtonGameObject", Kit.Button("StarterPackButton", buttons, mapController, "OnClickStarterPackButton").gameObject);

		// Unlike Start and Cartoon, the Map scene has a top bar.
		Windows.Manager(canvas, true, Windows.Level(canvas), Windows.Shop(canvas), Windows.Spinner(canvas), Windows.InviteFriends(canvas),
			Windows.StarterPack(canvas), Windows.Rate(canvas), Windows.Energy(canvas), Windows.Settings(canvas),
			Windows.Message(canvas), Windows.Error(canvas), Windows.Loading(canvas));
	}

	/// <summary>
	/// The four cartoon images start inactive, each with a caption; cartoonTimes gives one duration
	/// per image, so the two arrays have the same length.
	/// </summary>
	public static void CartoonScene()
	{
		Camera camera = Kit.Camera();
		GameObject canvas = Kit.Canvas("Canvas", camera);
		Kit.EventSystem();
		CartoonController cartoonController = Kit.Go("CartoonController").AddComponent<CartoonController>();
		GameObject[] cartoons = new GameObject[4];
		for (int i = 0; i < cartoons.Length; i++)
		{
			cartoons[i] = Kit.Inactive(Kit.Image("Cartoon" + (i + 1), canvas, "cartoon_" + (i + 1)).gameObject);
			Kit.Text("Cartoon" + (i + 1) + "Caption", cartoons[i], "Мультфильм " + (i + 1));
		}
		Kit.Set(cartoonController, "cartoonGameObjects", cartoons);
		Kit.Set(cartoonController, "cartoonTimes", new[] { 8f, 8f, 8f, 8f });
		Kit.Button("SkipButton", canvas, cartoonController, "OnClickSkipButton");
		// A manager with no windows and no top bar still gets the preloader.
		Windows.Manager(canvas, false);
	}
}
