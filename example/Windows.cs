// The windows, top bar and preloader the scenes share, as their prefabs in the scenes hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Windows
{
	/// <summary>
	/// The length of the show and hide clips in seconds; PrizeWindow's sound event fires halfway
	/// through, at 0.15.
	/// </summary>
	const float CLIP = 0.3f;

	// A window: inactive, a background image, a panel, and the show/hide clips whose end events finish it.
	public static T Make<T>(GameObject canvas, string name, out GameObject panel, params (float time, string method)[] showEvents) where T : Window
	{
		// The root covers the full 540 by 960 screen, and the panel is 480 by 600 and centred.
		GameObject root = Kit.Ui(name, canvas, 0f, 0f, 540f, 960f);
		Image bg = Kit.Image("Background", root);
		panel = Kit.Ui("Panel", root, 0f, 0f, 480f, 600f);
		Animator animator = Kit.Animator(root, ("ShowAnimation", CLIP, "OnEndShowAnimation"), ("HideAnimation", CLIP, "OnEndHideAnimation"));
		// Extra events are added to the show clip at the given times, after the clip's end event.
		foreach (var showEvent in showEvents)
			animator.AddEvent("ShowAnimation", showEvent.time, showEvent.method);
		T window = root.AddComponent<T>();
		Kit.Set(window, "bgImage", bg);
		Kit.Set(window, "panelTransform", panel.transform);
		Kit.Set(window, "animator", animator);
		// The window is deactivated only after all of its parts are set, so it starts hidden.
		root.SetActive(false);
		return window;
	}

	/// <summary>
	/// Builds the window with no extra show events and then hands the window and its panel to fill,
	/// which adds the contents.
	/// </summary>
	public static T Make<T>(GameObject canvas, string name, Action<T, GameObject> fill) where T : Window
	{
		GameObject panel;
		T window = Make<T>(canvas, name, out panel);
		fill(window, panel);
		return window;
	}

	public static MessageWindow Message(GameObject canvas)
	{
		return Make<MessageWindow>(canvas, "MessageWindow", (w, p) =>
		{
			Kit.Set(w, "titleText", Kit.Text("Title", p));
			Kit.Set(w, "messageText", Kit.Text("Message", p));
			Kit.Set(w, "leftButton", Kit.Button("CancelButton", p, w, "OnClickCancelButton"));
			// The right and centre buttons are both named "OkButton" and call the same method.
			Kit.Set(w, "rightButton", Kit.Button("OkButton", p, w, "OnClickOkButton"));
			Kit.Set(w, "centerButton", Kit.Button("OkButton", p, w, "OnClickOkButton"));
		});
	}

	public static ErrorWindow Error(GameObject canvas)
	{
		return Make<ErrorWindow>(canvas, "ErrorWindow", (w, p) =>
		{
			Kit.Set(w, "titleText", Kit.Text("Title", p));
			Kit.Set(w, "messageText", Kit.Text("Message", p));
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	public static LoadingWindow Loading(GameObject canvas)
	{
		return Make<LoadingWindow>(canvas, "LoadingWindow", (w, p) =>
		{
			// The loader image gets a UiLoader component; the close button calls the window.
			Kit.Image("Loader", p, "loader").gameObject.AddComponent<UiLoader>();
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	public static PauseWindow Pause(GameObject canvas)
	{
		return Make<PauseWindow>(canvas, "PauseWindow", (w, p) =>
		{
			Kit.Button("ResumeButton", p, w, "OnClickResumeButton");
			Kit.Button("RestartButton", p, w, "OnClickRestartButton");
			Kit.Button("MapButton", p, w, "OnClickMapButton");
		});
	}

	public static LossWindow Loss(GameObject canvas)
	{
		return Make<LossWindow>(canvas, "LossWindow", (w, p) =>
		{
			Kit.Button("RestartButton", p, w, "OnClickRestartButton");
			Kit.Button("MapButton", p, w, "OnClickMapButton");
		});
	}

	public static WinWindow Win(GameObject canvas)
	{
		return Make<WinWindow>(canvas, "WinWindow", (w, p) =>
		{
			Kit.Set(w, "uiStars", new[] { Star(p, 1), Star(p, 2), Star(p, 3) });
			Kit.Set(w, "scoreText", Kit.Text("Score", p));
			Kit.Set(w, "uiLevelFrendBar", FriendBar(p));
			Kit.Button("RestartButton", p, w, "OnClickRestartButton");
			Kit.Button("MapButton", p, w, "OnClickMapButton");
		});
	}

	public static StepsWindow Steps(GameObject canvas)
	{
		return Make<StepsWindow>(canvas, "StepsWindow", (w, p) =>
		{
			Kit.Set(w, "bodyText", Kit.Text("Body", p));
			Kit.Button("CancelButton", p, w, "OnClickCancelButton");
			Kit.Button("OkButton", p, w, "OnClickOkButton");
		});
	}

	public static RowsWindow Rows(GameObject canvas)
	{
		return Make<RowsWindow>(canvas, "RowsWindow", (w, p) =>
		{
			Kit.Set(w, "bodyText", Kit.Text("Body", p));
			Kit.Button("CancelButton", p, w, "OnClickCancelButton");
			Kit.Button("OkButton", p, w, "OnClickOkButton");
		});
	}

	public static ManWindow Man(GameObject canvas)
	{
		GameObject p;
		// PlayVoice is added at time 0 of the show clip, so it fires as the show animation starts.
		ManWindow w = Make<ManWindow>(canvas, "ManWindow", out p, (0f, "PlayVoice"));
		Kit.Set(w, "manGameObjects", new[] { Kit.Image("ManLessen", p, "man_lessen").gameObject, Kit.Image("ManApproval", p, "man_approval").gameObject, Kit.Image("ManConfusion", p, "man_confusion").gameObject });
		Kit.Set(w, "messageText", Kit.Text("Message", p));
		Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		return w;
	}

	public static EnergyWindow Energy(GameObject canvas)
	{
		return Make<EnergyWindow>(canvas, "EnergyWindow", (w, p) =>
		{
			// The enabled ads button and the disabled image are both built and passed as
			// GameObjects.
			Kit.Set(w, "adsButtonEnabled", Kit.Button("AdsButton", p, w, "OnClickAdsButton").gameObject);
			Kit.Set(w, "adsButtonDisabled", Kit.Image("AdsButtonDisabled", p, "ads_disabled").gameObject);
			Kit.Button("ShopButton", p, w, "OnClickShopButton");
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	public static SettingsWindow Settings(GameObject canvas)
	{
		return Make<SettingsWindow>(canvas, "SettingsWindow", (w, p) =>
		{
			// UiSettings sits on the panel, and the three checkboxes call it rather than the
			// window; the remaining buttons call the window.
			UiSettings uiSettings = p.AddComponent<UiSettings>();
			Kit.Set(uiSettings, "soundCheckbox", Checkbox("SoundButton", p, uiSettings, "OnClickSoundButton"));
			Kit.Set(uiSettings, "musicCheckbox", Checkbox("MusicButton", p, uiSettings, "OnClickMusicButton"));
			Kit.Set(uiSettings, "notificationCheckbox", Checkbox("NotificationButton", p, uiSettings, "OnClickNotificationButton"));
			Kit.Set(w, "logoutButton", Kit.Button("LogoutButton", p, w, "OnClickLogoutButton"));
			// Runner.Type finds this field by its name, "PromoInputField".
			Kit.Set(w, "promoInputField", Kit.Ui("PromoInputField", p).AddComponent<InputField>());
			Kit.Button("PromoButton", p, w, "OnClickPromoButton");
			Kit.Set(w, "versionText", Kit.Text("Version", p));
			Kit.Button("SiteButton", p, w, "OnClickSiteButton");
			Kit.Button("SocialButton", p, w, "OnClickSocialButton");
			Kit.Button("VkgamesButton", p, w, "OnClickVkgamesButton");
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	/// <summary>
	/// Builds a button that calls target's method, and adds a UiCheckbox whose check mark is a
	/// child image named "Check".
	/// </summary>
	static UiCheckbox Checkbox(string name, GameObject parent, UiSettings target, string method)
	{
		Button button = Kit.Button(name, parent, target, method);
		UiCheckbox checkbox = button.gameObject.AddComponent<UiCheckbox>();
		Kit.Set(checkbox, "checkGameObject", Kit.Image("Check", button.gameObject, "check").gameObject);
		return checkbox;
	}

	// The shop's goods in ShopWindow's order, named after their products.
	public static readonly string[] TovarNames = {
		"energy_24hours", "energy_7days", "energy_forever", "coins_50", "coins_150", "coins_500",
		"boost_swap", "boost_swap_10", "boost_swap_50", "boost_break", "boost_break_10", "boost_break_50",
		"boost_remove", "boost_remove_10", "boost_remove_50", "boost_find", "boost_find_10", "boost_find_50" };

	/// <summary>
	/// Each button is named after its TovarNames entry, so uiTovars[i] belongs to TovarNames[i].
	/// Its listener is added after the UiTovar component exists on that button.
	/// </summary>
	public static ShopWindow Shop(GameObject canvas)
	{
		return Make<ShopWindow>(canvas, "ShopWindow", (w, p) =>
		{
			Kit.Set(w, "restoreGameObject", Kit.Button("RestoreButton", p, w, "OnClickRestoreButton").gameObject);
			UiTovar[] uiTovars = new UiTovar[TovarNames.Length];
			for (int i = 0; i < uiTovars.Length; i++)
			{
				Button button = Kit.Button(TovarNames[i], p, null, null);
				uiTovars[i] = button.gameObject.AddComponent<UiTovar>();
				button.onClick.AddPersistentListener(uiTovars[i], "OnClickButton");
				Kit.Set(uiTovars[i], "soldGameObject", Kit.Image("Sold", button.gameObject, "sold").gameObject);
			}
			Kit.Set(w, "uiTovars", uiTovars);
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	public static UiBoost[] Boosts(GameObject parent)
	{
		UiBoost[] uiBoosts = new UiBoost[(int)E_BoostType.Count];
		for (int i = 0; i < uiBoosts.Length; i++)
		{
			string name = "Boost" + (E_BoostType)i;
			// The sprite name is the lower-cased object name; for example, a boost type named Swap
			// gives "boostswap".
			uiBoosts[i] = Kit.Image(name, parent, name.ToLower()).gameObject.AddComponent<UiBoost>();
			Kit.Set(uiBoosts[i], "countText", Kit.Text(name + "Count", uiBoosts[i].gameObject));
		}
		return uiBoosts;
	}

	public static SpinnerWindow Spinner(GameObject canvas)
	{
		// The prize window is created on the canvas before the spinner window and is passed to it
		// through the prizeWindow field.
		PrizeWindow prizeWindow = Prize(canvas);
		return Make<SpinnerWindow>(canvas, "SpinnerWindow", (w, p) =>
		{
			Kit.Set(w, "spinButtonGameObject", Kit.Button("SpinButton", p, w, "OnClickSpinButton").gameObject);
			Kit.Set(w, "spinCoinsButtonGameObject", Kit.Button("SpinCoinsButton", p, w, "OnClickSpinCoinsButton").gameObject);
			Kit.Set(w, "stopButtonGameObject", Kit.Button("StopButton", p, w, "OnClickStopButton").gameObject);
			Kit.Set(w, "uiBoosts", Boosts(p));
			Kit.Set(w, "whellRectTransform", (RectTransform)Kit.Image("Wheel", p, "wheel").transform);
			Kit.Set(w, "pointerRectTransform", (RectTransform)Kit.Image("Pointer", p, "wheel_pointer").transform);
			Kit.Set(w, "accelerateAnimationCurve", Kit.Curve(0f, 0f, 0.3f, 0.6f, 1f, 1f));
			Kit.Set(w, "prizeWindow", prizeWindow);
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	public static PrizeWindow Prize(GameObject canvas)
	{
		GameObject p;
		PrizeWindow w = Make<PrizeWindow>(canvas, "PrizeWindow", out p, (CLIP / 2f, "OnPlaySound"));
		// One sprite name per prize type is built as "prize_" plus the enum name, in enum order.
		string[] prizes = new string[(int)SpinnerWindow.E_Prize.Count];
		for (int i = 0; i < prizes.Length; i++)
			prizes[i] = "prize_" + (SpinnerWindow.E_Prize)i;
		Kit.Set(w, "sprites", Kit.Sprites(prizes));
		Kit.Set(w, "prizeImage", Kit.Image("Prize", p));
		Kit.Button("ExitButton", p, w, "OnClickExitButton");
		return w;
	}

	public static RateWindow Rate(GameObject canvas)
	{
		return Make<RateWindow>(canvas, "RateWindow", (w, p) =>
		{
			Image[] starImages = new Image[5];
			for (int i = 0; i < starImages.Length; i++)
				starImages[i] = Kit.Button("Star" + (i + 1), p, w, "OnClickStarButton", i + 1).GetComponent<Image>();
			Kit.Set(w, "starImages", starImages);
			Kit.Set(w, "onStarSprite", Kit.Sprite("star_on"));
			Kit.Set(w, "offStarSprite", Kit.Sprite("star_off"));
			Kit.Set(w, "okGameObject", Kit.Button("OkButton", p, w, "OnClickOkButton").gameObject);
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	public static InviteFriendsWindow InviteFriends(GameObject canvas)
	{
		// The friend prefab is made on each call, and each copy has its own invite button that
		// calls the UiInviteFriend on it.
		GameObject friendPrefab = Kit.Prefab("InviteFriend", go =>
		{
			UiInviteFriend friend = go.AddComponent<UiInviteFriend>();
			Kit.Set(friend, "photoRawImage", Kit.Ui("Photo", go).AddComponent<RawImage>());
			Kit.Set(friend, "nameText", Kit.Text("FriendName", go));
			Kit.Button("InviteButton", go, friend, "OnClickButton");
		}, true);
		return Make<InviteFriendsWindow>(canvas, "InviteFriendsWindow", (w, p) =>
		{
			Kit.Set(w, "scrollRect", ScrollRect(p, "Friends", 400f));
			Kit.Set(w, "inviteFriendPrefab", friendPrefab);
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	/// <summary>
	/// The scroll object and its viewport are 400 by 300 and the content has the given height;
	/// MapScene enlarges the viewport afterwards.
	/// </summary>
	public static ScrollRect ScrollRect(GameObject parent, string name, float contentHeight)
	{
		GameObject go = Kit.Ui(name, parent, 0f, 0f, 400f, 300f);
		ScrollRect scrollRect = go.AddComponent<ScrollRect>();
		scrollRect.viewport = (RectTransform)Kit.Ui("Viewport", go, 0f, 0f, 400f, 300f).transform;
		scrollRect.content = (RectTransform)Kit.Ui("Content", scrollRect.viewport.gameObject, 0f, 0f, 400f, contentHeight).transform;
		return scrollRect;
	}

	public static UiLevelFrendBar FriendBar(GameObject parent)
	{
		// The friend prefab is made on each call and attached to the bar, whose content child is
		// named "Content".
		GameObject friendPrefab = Kit.Prefab("LevelFriend", go =>
		{
			UiLevelFriend friend = go.AddComponent<UiLevelFriend>();
			Kit.Set(friend, "photoRawImage", Kit.Ui("Photo", go).AddComponent<RawImage>());
			Kit.Set(friend, "scoreText", Kit.Text("FriendScore", go));
			Kit.Set(friend, "nameText", Kit.Text("FriendName", go));
		}, true);
		GameObject bar = Kit.Ui("FriendBar", parent);
		UiLevelFrendBar uiLevelFrendBar = bar.AddComponent<UiLevelFrendBar>();
		Kit.Set(uiLevelFrendBar, "contentTransform", Kit.Ui("Content", bar).transform);
		Kit.Set(uiLevelFrendBar, "levelFriendPrefab", friendPrefab);
		return uiLevelFrendBar;
	}

	public static UiStar Star(GameObject parent, int number)
	{
		// The star starts with the off sprite; its animator's show clip runs for CLIP seconds and
		// ends in OnEndAnimation.
		Image image = Kit.Image("Star" + number, parent, "star_off");
		UiStar star = image.gameObject.AddComponent<UiStar>();
		Kit.Set(star, "starParticlePrifab", Kit.Prefab("StarParticle", go => Kit.SpriteRenderer(go, "star_particle")));
		Kit.Set(star, "image", image);
		Kit.Set(star, "onSprite", Kit.Sprite("star_on"));
		Kit.Set(star, "offSprite", Kit.Sprite("star_off"));
		Kit.Set(star, "animator", Kit.Animator(image.gameObject, ("ShowAnimation", CLIP, "OnEndAnimation")));
		return star;
	}

	public static LevelWindow Level(GameObject canvas)
	{
		return Make<LevelWindow>(canvas, "LevelWindow", (w, p) =>
		{
			Kit.Set(w, "titleText", Kit.Text("Title", p));
			Kit.Set(w, "taskText", Kit.Text("Task", p));
			Kit.Set(w, "uiBoosts", Boosts(p));
			Kit.Set(w, "uiLevelFrendBar", FriendBar(p));
			// These three star images start with the on sprite.
			Kit.Set(w, "starImages", new[] { Kit.Image("Star1", p, "star_on"), Kit.Image("Star2", p, "star_on"), Kit.Image("Star3", p, "star_on") });
			Kit.Button("ShopButton", p, w, "OnClickShopButton");
			Kit.Button("PlayButton", p, w, "OnClickPlayButton");
			Kit.Button("CloseButton", p, w, "OnClickCloseButton");
		});
	}

	public static StarterPackWindow StarterPack(GameObject canvas)
	{
		return Make<StarterPackWindow>(canvas, "StarterPackWindow", (w, p) =>
		{
			Kit.Button("OkButton", p, w, "OnClickOkButton");
			Kit.Button("CancelButton", p, w, "OnClickCancelButton");
		});
	}

	public static UiTopBar TopBar(GameObject canvas)
	{
		// The bar is 80 tall and centred at y = 440, so its top edge is at 480, the top of a
		// 960-high screen.
		GameObject go = Kit.Ui("TopBar", canvas, 0f, 440f, 540f, 80f);
		UiTopBar topBar = go.AddComponent<UiTopBar>();
		Kit.Set(topBar, "rectTransform", (RectTransform)go.transform);
		UiEnergy uiEnergy = Kit.Image("Energy", go, "energy").gameObject.AddComponent<UiEnergy>();
		Kit.Set(uiEnergy, "energyText", Kit.Text("EnergyCount", uiEnergy.gameObject));
		Kit.Set(uiEnergy, "timerText", Kit.Text("EnergyTimer", uiEnergy.gameObject));
		Kit.Set(uiEnergy, "infinityGameObject", Kit.Image("EnergyInfinity", uiEnergy.gameObject, "energy_infinity").gameObject);
		Kit.Set(topBar, "uiEnergy", uiEnergy);
		UiCoins uiCoins = Kit.Image("Coins", go, "coins").gameObject.AddComponent<UiCoins>();
		Kit.Set(uiCoins, "coinsText", Kit.Text("CoinsCount", uiCoins.gameObject));
		Kit.Set(topBar, "uiCoins", uiCoins);
		Kit.Button("SettingsButton", go, topBar, "OnClickSettingsButton");
		return topBar;
	}

	public static UiPreloader Preloader(GameObject canvas)
	{
		// The preloader covers the full screen and has 0.5-second in and out clips; it is
		// deactivated at the end, so it starts hidden.
		GameObject go = Kit.Ui("Preloader", canvas, 0f, 0f, 540f, 960f);
		UiPreloader preloader = go.AddComponent<UiPreloader>();
		Kit.Set(preloader, "bgImage", Kit.Image("PreloaderBackground", go));
		Image loader = Kit.Image("PreloaderLoader", go, "loader");
		loader.gameObject.AddComponent<UiLoader>();
		Kit.Set(preloader, "loaderImage", loader);
		Kit.Set(preloader, "text", Kit.Text("PreloaderText", go));
		Kit.Set(preloader, "animator", Kit.Animator(go, ("InAnimation", 0.5f, "OnEndInAnimation"), ("OutAnimation", 0.5f, "OnEndOutAnimation")));
		go.SetActive(false);
		return preloader;
	}

	// The scene's WindowManager with its windows, preloader and top bar.
	public static WindowManager Manager(GameObject canvas, bool topBar, params Window[] windows)
	{
		// The windows are stored in the order given, and a preloader is always added; the top bar
		// is created only when topBar is true.
		WindowManager manager = Kit.Go("WindowManager").AddComponent<WindowManager>();
		Kit.Set(manager, "windows", windows);
		Kit.Set(manager, "uiPreloader", Preloader(canvas));
		if (topBar)
			Kit.Set(manager, "uiTopBar", TopBar(canvas));
		return manager;
	}
}
