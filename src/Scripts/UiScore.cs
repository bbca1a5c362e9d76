/*
 * Counts a displayed score up toward the target by 2 per frame and fills a progress bar across
 * three star bands. It turns on each star, with its sound, when the count first reaches that
 * star's threshold. Restart sets thresholds and clears the display, and SetScore restarts the
 * count-up from the current shown value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiScore : MonoBehaviour {
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Image scoreLineImage;
	[SerializeField]
	private UiStar[] uiStars;

	/// <summary>
	/// Bar fill fractions at the first, second and third star thresholds, expected in rising order
	/// below 1.
	/// </summary>
	[SerializeField]
	private float[] scoreLineFactors;

	private int scoreMax;
	private int score;
	private int currScore;

	private int[] scoreStars = new int[3];

	private Coroutine animationCoroutine;

	public void SetScore(int score) {
		this.score = score;
		if(animationCoroutine != null)
			StopCoroutine(animationCoroutine);
		// Restarting keeps currScore, so the count continues from what is shown, and a lower
		// target leaves the display unchanged.
		animationCoroutine = StartCoroutine(Animation());
	}

	public void Restart(int scoreOneStar, int scoreTwoStar, int scoreThreeStar) {
		scoreStars[0] = scoreOneStar;
		scoreStars[1] = scoreTwoStar;
		scoreStars[2] = scoreThreeStar;

		// The bar's full point is the first plus the third threshold, for example 100 + 500 = 600
		// with TestInit.
		scoreMax = scoreStars[0] + scoreStars[2];

		score = currScore = 0;
		scoreText.text = score.ToString();
		for (int i = 0; i < uiStars.Length; i++ ) {
			uiStars[i].IsOn = false;
		}
		scoreLineImage.fillAmount = 0f;
	}

	private IEnumerator Animation() {
		while(currScore < score) {
			currScore += 2;
			if(currScore > score)
				currScore = score;
			scoreText.text = currScore.ToString();

			if(currScore >= 0 && currScore < scoreStars[0]) {
				scoreLineImage.fillAmount = (scoreLineFactors[0] / scoreStars[0]) * currScore;
			} else if (currScore >= scoreStars[0] && currScore < scoreStars[1]) {
				if (uiStars[0].IsOn == false) {
					AudioManager.Instance.PlaySound (Config.SOUND_STARTS[0]);
					uiStars [0].IsOn = true;
				}
				// Linear within the band: with thresholds 100 and 400 and a count of 250, the fill
				// is f0 + (f1 - f0) / 300 × 150, halfway between the two factors.
				scoreLineImage.fillAmount = scoreLineFactors[0] + ((scoreLineFactors[1] - scoreLineFactors[0]) / (scoreStars[1] - scoreStars[0]) * (currScore - scoreStars[0]));
			} else if (currScore >= scoreStars[1] && currScore < scoreStars[2]) {
				if (uiStars[1].IsOn == false) {
					AudioManager.Instance.PlaySound (Config.SOUND_STARTS[1]);
					uiStars[1].IsOn = true;
				}
				scoreLineImage.fillAmount = scoreLineFactors[1] + ((scoreLineFactors[2] - scoreLineFactors[1]) / (scoreStars[2] - scoreStars[1]) * (currScore - scoreStars[1]));
			} else if (currScore >= scoreStars[2] && currScore < scoreMax) {
				if (uiStars[2].IsOn == false) {
					AudioManager.Instance.PlaySound (Config.SOUND_STARTS[2]);
					uiStars[2].IsOn = true;
				}
				scoreLineImage.fillAmount = scoreLineFactors[2] + ((1f - scoreLineFactors[2]) / (scoreMax - scoreStars[2]) * (currScore - scoreStars[2]));
			} else {
				scoreLineImage.fillAmount = 1;
			}

			yield return null;
		}
	}

	[ContextMenu("TestInit")]
	public void TestInit() {
		Restart(100, 400, 500);
	}

	[ContextMenu("TestTestAdd50Score")]
	public void TestAdd50Score() {
		// Adds 50 to the target and passes the new total on.
		SetScore(score += 50);
	}

	[ContextMenu("TestTestAdd100Score")]
	public void TestAdd100Score() {
		SetScore(score += 100);
	}
}
