/*
 * Shows the cartoon picked by the static 1-based currCartoonIndex, with its music, and loads the
 * map after that cartoon's time in cartoonTimes or on skip.
 */
using System.Collections;
using UnityEngine;

public class CartoonController : MonoBehaviour
{
	public static int currCartoonIndex = 1;
	
	[SerializeField] private GameObject[] cartoonGameObjects;
	[SerializeField] private float[] cartoonTimes;
	
	void Start()
	{
		AudioManager.Instance.PlayMusic(Config.MUSIC_CARTOON, true);
		
		for (int i = 0; i < cartoonGameObjects.Length; i++)
		{
			cartoonGameObjects[i].SetActive(i == currCartoonIndex - 1);
		}
		
		StartCoroutine(Wait(cartoonTimes[currCartoonIndex - 1]));
	}
	
	public void OnClickSkipButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
		
		LoadMap();
	}
	
	IEnumerator Wait(float time)
	{
		yield return new WaitForSeconds(time);
		
		LoadMap();
	}
	
	private void LoadMap()
	{
		// Stopping coroutines keeps Wait from loading the map a second time after a skip.
		StopAllCoroutines();
		AudioManager.Instance.StopMusic();
		SceneController.Instance.LoadScene(Config.SCENE_MAP_PATH, true);
	}
}
