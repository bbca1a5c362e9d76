/*
 * Picks a task icon by task type, sets its description, and sizes the icon to the sprite's natural
 * size in units.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTask : BaseMonoBehaviour {
	[SerializeField]
	private Image taskImage;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Sprite[] sprites;

	public void Restart(LevelTask levelTask) {
		switch(levelTask.TaskType) {
			case E_LevelTaskType.ChipsRemove:
				taskImage.sprite = sprites[3];
				break;
			case E_LevelTaskType.WordsCollect:
				WordsCollectTask wordsCollectTask = levelTask as WordsCollectTask;
				// Word-collect icons depend on word length: lengths 3 to 6 map to sprites 4 to 7,
				// and any other length uses sprite 8.
				switch (wordsCollectTask.lettersCount) {
					case 3:
						taskImage.sprite = sprites[4];
						break;
					case 4:
						taskImage.sprite = sprites[5];
						break;
					case 5:
						taskImage.sprite = sprites[6];
						break;
					case 6:
						taskImage.sprite = sprites[7];
						break;
					default:
						taskImage.sprite = sprites[8];
						break;
				}
				break;
			case E_LevelTaskType.AnchorDown:
				taskImage.sprite = sprites[2];
				break;
			case E_LevelTaskType.WordsFind:
				taskImage.sprite = sprites[0];
				break;
			case E_LevelTaskType.StepsMake:
				taskImage.sprite = sprites[1];
				break;
			case  E_LevelTaskType.ParasitesRemove:
				taskImage.sprite = sprites[9];
				break;
		}

		SetDescription(levelTask.GetDescription());

		// Pixel size divided by pixelsPerUnit, so a 200×100 sprite at 100 pixels per unit becomes
		// 2×1.
		Vector2 sizeDelta = taskImage.sprite.rect.size;
		sizeDelta /= taskImage.sprite.pixelsPerUnit;
		taskImage.rectTransform.sizeDelta = sizeDelta;
	}

	public void SetDescription(string description) {
		descriptionText.text = description;
	}
}
