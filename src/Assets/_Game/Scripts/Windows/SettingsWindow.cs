/*
 * Settings panel that shows the app version and player ID, a promo code field, external links and,
 * for a logged-in player, a logout button. Logout asks for confirmation through the shared message
 * window, then logs out and loads the start scene. The close click goes to a subscriber that Hide
 * clears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindow : Window 
{
	[SerializeField] private Button logoutButton;
	[SerializeField] private InputField promoInputField;
	[SerializeField] private Text versionText;

	public event Action clickCloseButtonEvent;

	public override void Show(bool animation = true)
	{
		base.Show(animation);

		// A non-empty access token is treated as logged in.
		if (!string.IsNullOrEmpty(Player.AccessToken))
		{
			logoutButton.gameObject.SetActive(true);
		}
		else
		{
			logoutButton.gameObject.SetActive(false);
		}

		versionText.text = string.Concat("Версия: ", Application.version, "  ID: ", Player.Id);
	}

	public override void Hide(bool animation = true)
	{
		base.Hide(animation);

		clickCloseButtonEvent = null;
	}

	public void OnClickCloseButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		if (clickCloseButtonEvent != null)
		{
			clickCloseButtonEvent ();
		}
	}

	public void OnClickLogoutButton()
	{
		MessageWindow messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
		// Subscribing to cancel before Show makes the message window use its two-button layout.
		messageWindow.clickCancelButtonEvent += () =>
		{
			messageWindow.Hide();
		};
		messageWindow.clickOkButtonEvent += () =>
		{
			messageWindow.Hide();

			// Handed to LogoutVk; it hides this window without animation, then loads the start
			// scene.
			Action logoutVkOkEvent = () =>
			{
				Hide(false);
				SceneController.Instance.LoadScene("Scenes/StartScene", true);
			};

			NetworkController.Instance.LogoutVk(logoutVkOkEvent);
		};
		messageWindow.Show("Выйти", "Все несохраненые данные будут утеряны. Выйти?");
	}

	public void OnClickPromoButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		// Codes shorter than three characters are ignored and left in the field; for example, "ab"
		// does nothing.
		if (promoInputField.text.Length < 3)
		{
			return;
		}

		NetworkController.Instance.UseCode(promoInputField.text);
		promoInputField.text = string.Empty;
	}

	public void OnClickSiteButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		Application.OpenURL("http://studio.example/");
	}

	public void OnClickSocialButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		Application.OpenURL("https://community.example/game");
	}

	public void OnClickVkgamesButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);

		Application.OpenURL("https://vk.com/vkgames");
	}
}
