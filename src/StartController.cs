/*
 * Starts the menu music if none is playing and goes straight to the map when Player.Id is not 0.
 * Otherwise the VK button signs in, or the guest button registers a guest, and then the map loads.
 */
using UnityEngine;

public class StartController : MonoBehaviour
{
	void Start()
	{
		if (!AudioManager.Instance.IsPlayMusic())
		{
			AudioManager.Instance.PlayMusic(Config.MUSIC_MENU, true, 16);
		}
		
		if (Player.Id != 0)
		{
			LoadMap();
		}
	}
	
	public void OnClickVkButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
		
		NetworkController.Instance.LoginVk(LoadMap);
	}
	
	public void OnClickGuestButton()
	{
		AudioManager.Instance.PlaySound(Config.SOUND_CLICK_1);
		
		NetworkController.Instance.RegistrationUserGuest(LoadMap);
	}
	
	private void LoadMap()
	{
		SceneController.Instance.LoadScene(Config.SCENE_MAP_PATH, true);
	}
}
