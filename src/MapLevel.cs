/*
 * Drives one level button on the map. Start shows its number, lock and earned stars from saved
 * progress. A click on an open level opens LevelWindow, whose play button starts the level or, if
 * the player has no energy, goes through the energy window first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLevel : MonoBehaviour
{
	[SerializeField] private int levelIndex;
	[SerializeField] private Text numberText;
	[SerializeField] private GameObject[] starGameObjects;
	[SerializeField] private GameObject lockGameObject;
	
	public RectTransform RectTransform
	{
		get
		{
			return (RectTransform)transform;
		}
	}
	
	void Start()
	{
		bool isOpen = LevelManager.GetLevelIsOpen(levelIndex);
		int stars = LevelManager.GetLevelStars(levelIndex);
		
		numberText.text = levelIndex.ToString();
		lockGameObject.SetActive(!isOpen);
		
		for (int i = 0; i < starGameObjects.Length; i++)
		{
			// Stars show only on open levels; with 2 stars, the first two star objects are active.
			starGameObjects[i].SetActive(isOpen && i < stars);
		}
	}
	
	public void OnClickButton()
	{
		if (!LevelManager.GetLevelIsOpen(levelIndex))
			return;
		
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_2);
		
		LevelWindow levelWindow = WindowManager.Instance.GetWindow<LevelWindow>();
		levelWindow.clickCloseButtonEvent += () => levelWindow.Hide();
		levelWindow.clickPlayButtonEvent += () => Play(levelWindow);
		levelWindow.endShowAnimationEvent += () => levelWindow.ShowLevelFrendBar();
		levelWindow.Show(LevelManager.GetLevel(levelIndex));
	}
	
	private void Play(LevelWindow levelWindow)
	{
		// Infinite energy or at least one unit lets the level start at once; this class spends
		// none.
		if (Player.IsEnergyInfinity || Player.Energy > 0)
		{
			StartLevel(levelWindow);
			return;
		}
		
		EnergyWindow energyWindow = WindowManager.Instance.GetWindow<EnergyWindow>();
		energyWindow.clickCloseButtonEvent += () => energyWindow.Hide();
		energyWindow.clickShopButtonEvent += () =>
		{
			ShopWindow shopWindow = WindowManager.Instance.GetWindow<ShopWindow>();
			shopWindow.clickCloseButtonEvent += () =>
			{
				// Closing the shop starts the level only if energy became infinite there;
				// otherwise only the shop closes and the energy window stays open.
				if (Player.IsEnergyInfinity)
				{
					shopWindow.Hide(false);
					energyWindow.Hide(false);
					StartLevel(levelWindow);
				}
				else
				{
					shopWindow.Hide();
				}
			};
			shopWindow.Show();
		};
		energyWindow.videoResultEvent += (bool isReward) =>
		{
			if (isReward)
			{
				// A rewarded video adds one energy and starts the level; any other result leaves
				// the energy window open.
				energyWindow.Hide(false);
				Player.AddEnergy(1);
				StartLevel(levelWindow);
			}
		};
		energyWindow.Show();
	}
	
	private void StartLevel(LevelWindow levelWindow)
	{
		levelWindow.Hide();
		LevelManager.CurrLevelIndex = levelIndex;
		SceneController.Instance.LoadScene(Config.SCENE_GAME_PATH, true);
	}
}
