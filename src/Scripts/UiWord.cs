/*
 * Shows one submitted word with its score, a colour, a bonus badge and an underline. A zero score
 * marks the word red and hides the score and badge. A nonzero score turns it green and, when
 * bonuses are enabled, picks a badge by word length. The underline width grows with length until
 * seven letters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiWord : BaseMonoBehaviour {
	[SerializeField]
	private RectTransform rectTransform;

	[SerializeField]
	private Image lineImage;
	[SerializeField]
	private RectTransform lineRectTransform;
	[SerializeField]
	private Image bonusImage;
	[SerializeField]
	private Text wordText;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Sprite[] bonusSprites;

	private bool isShowBonus;

	private Vector2 lineSizeDelta;

	/// <summary>
	/// Start fixes the line's height in lineSizeDelta and sets the line to the full width; SetWord
	/// reuses that stored height.
	/// </summary>
	private void Start() {
		lineSizeDelta = lineRectTransform.sizeDelta;
		lineSizeDelta.x = rectTransform.rect.width;
		lineRectTransform.sizeDelta = lineSizeDelta;
	}

	public void SetShowBonus(bool isShowBonus) {
		this.isShowBonus = isShowBonus;
	}

	public void SetWord(string word, int score) {
		
		wordText.text = word.ToUpper();
		if(score == 0) {
			
			wordText.color = Config.COLOR_RED;
			lineImage.color = Config.COLOR_RED;
			bonusImage.gameObject.SetActive(false);
			scoreText.gameObject.SetActive(false);
		} else {
			scoreText.text = score.ToString();
			wordText.color = Config.COLOR_GREEN;
			lineImage.color = Config.COLOR_GREEN;
			scoreText.gameObject.SetActive(true);
			// When bonuses are disabled, the badge keeps whatever visibility it had before.
			if(isShowBonus == true) {
				// Seven or more letters use sprite 2, six use sprite 1, five use sprite 0, and
				// shorter words show no badge.
				if(word.Length >= 7) {
					bonusImage.gameObject.SetActive(true);
					bonusImage.sprite = bonusSprites[2];
				} else if(word.Length == 6) {
					bonusImage.gameObject.SetActive(true);
					bonusImage.sprite = bonusSprites[1];
				} else if(word.Length == 5) {
					bonusImage.gameObject.SetActive(true);
					bonusImage.sprite = bonusSprites[0];
				} else {
					bonusImage.gameObject.SetActive(false);
				}
			}
		}

		if(word.Length >= 7) {
			lineSizeDelta.x = rectTransform.rect.width;
			lineRectTransform.sizeDelta = lineSizeDelta;
		} else {
			// Each letter adds one seventh of the width, so with a width of 350 a 4-letter word
			// gets a 200-unit line.
			lineSizeDelta.x = rectTransform.rect.width * ((1f / 7f) * word.Length);
			lineRectTransform.sizeDelta = lineSizeDelta;
		}
	}
}
