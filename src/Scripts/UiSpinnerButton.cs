/*
 * Shows a countdown to the next free ticket and plays an alert animation while the player has
 * tickets. Start saves the button's position, stops the animation and starts a coroutine that
 * checks the ticket count once per second. At zero tickets it shows the time left, or grants one
 * ticket once that time has passed. Otherwise it clears the text and plays the alert.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiSpinnerButton : MonoBehaviour {
	[SerializeField]
	private Text timerText;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private RectTransform rectTransform;

	private Vector2 startPosition;

	private int alertHash = Animator.StringToHash("AlertAnimation");

	private void Start () {
		// Captured before StopAnimation, which restores this position after the animation has
		// moved the rect.
		startPosition = rectTransform.anchoredPosition;
		StopAnimation();

		StartCoroutine(Timer());
	}

	private void PlayAnimation() {
		animator.enabled = true;
		animator.PlayInFixedTime(alertHash);
	}

	private void StopAnimation() {
		animator.enabled = false;
		rectTransform.anchoredPosition = startPosition;
	}

	[ContextMenu("AddTickets")]
	void AddTickets() {
		Player.AddTickets(1);
	}

	private IEnumerator Timer () {
		timerText.text = string.Empty;

		while(true) {
			if(Player.Tickets <= 0) {
				if(DateTime.UtcNow.Ticks < (Player.LastDateTickets + Config.TICKETS_DELTA_TIME)) {
					// Time left until the next ticket, for example 1h 5m shows "1ч 5м" and 3m 7s
					// shows "3:07".
					TimeSpan timeSpan = new TimeSpan((Player.LastDateTickets + Config.TICKETS_DELTA_TIME) - DateTime.UtcNow.Ticks);
					if(timeSpan.Hours > 0) {
						timerText.text = string.Format("{0}ч {1}м", timeSpan.Hours, timeSpan.Minutes);
					} else {
						timerText.text = string.Format("{0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
					}
				} else {
					Player.AddTickets(1);
				}

				// The enabled check keeps the animation from restarting or resetting on every
				// tick.
				if(animator.enabled == true)
					StopAnimation();
			} else {
				timerText.text = string.Empty;
				if(animator.enabled == false)
					PlayAnimation();
			}

			yield return new WaitForSeconds(1f);
		}
	}
}
