/*
 * Shows the moves left for a level, as a number under a step-limit rule or as an infinity icon
 * under any other rule.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSteps : MonoBehaviour {
	[SerializeField]
	private Text text;
	[SerializeField]
	private Image infinityImage;

	private int steps;

	public int Steps {
		get {
			return steps;
		}
		set {
			steps = value;

			text.text = steps.ToString();
		}
	}

	public void Restart(LevelRule levelRule) {
		if(levelRule.RuleType == E_LevelRuleType.Steps) {
			// The rule type is checked first, so the cast is expected to succeed.
			StepsRule stepsRule = levelRule as StepsRule;
			Steps = stepsRule.stepsLimit;
			text.gameObject.SetActive(true);
			infinityImage.gameObject.SetActive(false);
		} else {
			infinityImage.gameObject.SetActive(true);
			text.gameObject.SetActive(false);
		}
	}
}
