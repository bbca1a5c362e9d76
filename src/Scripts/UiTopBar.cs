/*
 * Slides the top bar in and out and keeps its energy and coin displays current. Awake records the
 * shown position, derives the hidden one, starts a once-per-second timer and snaps the bar hidden.
 * The timer counts down timed infinite energy and ends it when it expires, and refills normal
 * energy from elapsed time.
 */
using System;
using UnityEngine;
using System.Collections;

public class UiTopBar : BaseMonoBehaviour {
	[SerializeField]
	private RectTransform rectTransform;
	[SerializeField]
	private UiEnergy uiEnergy;
	[SerializeField]
	private UiCoins uiCoins;

	private Vector2 showPosition;
	private Vector2 hidePosition;

	private bool isShow = true;

	protected override void Awake() {
		showPosition = rectTransform.anchoredPosition;
		hidePosition = showPosition;
		// The hidden position is the shown one moved up by the bar's full height.
		hidePosition.y += rectTransform.rect.height;

		StartCoroutine(Timer());
		// This works only because isShow starts true; otherwise Hide would return early and the
		// bar would stay in place.
		Hide(false);
	}

	public void Show(bool animation = true) {
		if(Player.EndDateEnergyInfinity > 0)
			uiEnergy.SetInfinityTimer();
		else if (Player.IsEnergyInfinity == true)
			uiEnergy.SetInfinity();
		else
			uiEnergy.SetEnergy(Player.Energy, false);
		uiCoins.SetCoins(Player.Coins, false);

		// Displays are refreshed before this early return, so calling Show while already shown
		// still updates the values.
		if(isShow == true)
			return;
		isShow = true;

		if(animation == true)
			StartCoroutine(Animation(hidePosition, showPosition));
		else
			rectTransform.anchoredPosition = showPosition;
	}

	public void Hide(bool animation = true) {
		if(isShow == false)
			return;
		isShow = false;

		if(animation == true)
			StartCoroutine(Animation(showPosition, hidePosition));
		else
			rectTransform.anchoredPosition = hidePosition;
	}

	public void SetEnergyInfinty() {
		if(Player.EndDateEnergyInfinity == 0)
			uiEnergy.SetInfinity();
		else
			uiEnergy.SetInfinityTimer();
	}

	public void SetEnergy(int energy, bool animation = true) {
		uiEnergy.SetEnergy(energy, animation);
	}

	public void SetCoins(int coins, bool animation = true) {
		uiCoins.SetCoins(coins, animation);
	}

	public void OnClickSettingsButton() {
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);

		SettingsWindow settingsWindow = WindowManager.Instance.GetWindow<SettingsWindow>();

		settingsWindow.clickCloseButtonEvent += delegate {
			settingsWindow.Hide(true);
		};

		settingsWindow.Show(true);
	}

	private IEnumerator Animation(Vector2 startPosition, Vector2 finishPosition) {
		float factor = 0f;
		while(factor < 1f) {
			// Factor grows by 3 per second, so a slide takes about a third of a second;
			// Vector2.Lerp clamps factor above 1, so the last frame lands on the finish position.
			factor += Time.deltaTime * 3f;

			rectTransform.anchoredPosition = Vector2.Lerp(startPosition, finishPosition, factor);

			yield return null;
		}
	}

	private IEnumerator Timer() {
		while(true) {
			if (Player.EndDateEnergyInfinity > 0) {
				if(DateTime.UtcNow.Ticks < Player.EndDateEnergyInfinity) {
					TimeSpan timeSpan = new TimeSpan(Player.EndDateEnergyInfinity - DateTime.UtcNow.Ticks);
					// For example 2 days 5 hours shows "2д 5ч".
					if(timeSpan.Days > 0) {
						uiEnergy.SetTimer(string.Format("{0}д {1}ч", timeSpan.Days, timeSpan.Hours));
					} else if(timeSpan.Hours > 0) {
						uiEnergy.SetTimer(string.Format("{0}ч {1}м", timeSpan.Hours, timeSpan.Minutes));
					} else {
						uiEnergy.SetTimer(string.Format("{0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds));
					}
				} else {
					Player.IsEnergyInfinity = false;
					Player.EndDateEnergyInfinity = 0;
					// When infinity expires, energy is topped up to 3, for example energy 1 adds
					// 2.
					Player.AddEnergy(3 - Player.Energy);
					uiEnergy.SetEnergy(Player.Energy, false);
				}
			} else if(Player.IsEnergyInfinity == false && Player.Energy < Config.ENERGY_MAX) {
				// A last-regen time later than now is reset to now, so deltaTime is never
				// negative.
				if(DateTime.UtcNow.Ticks < Player.LastDateEnergy)
					Player.LastDateEnergy = DateTime.UtcNow.Ticks;
				long deltaTime = DateTime.UtcNow.Ticks - Player.LastDateEnergy;
				if(deltaTime >= Config.ENERGY_DELTA_TIME) {
					// Whole intervals elapsed, capped at the maximum: with 2.5 intervals elapsed,
					// energy 4 and a maximum of 5, the gain of 2 becomes 1.
					int energy = (int)(deltaTime / Config.ENERGY_DELTA_TIME);
					if(energy + Player.Energy > Config.ENERGY_MAX)
						energy = Config.ENERGY_MAX - Player.Energy;
					Player.AddEnergy(energy);
					uiEnergy.SetEnergy(Player.Energy);
				} else {
					// The remaining ticks are wrapped in a DateTime only to format them, for
					// example 90 seconds left shows "01:30".
					DateTime dateTime = new DateTime(Config.ENERGY_DELTA_TIME - deltaTime);
					uiEnergy.SetTimer(dateTime.ToString("mm:ss"));
				}
			}

			yield return new WaitForSeconds(1f);
		}
	}
}
