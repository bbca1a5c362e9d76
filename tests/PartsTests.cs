/*
 * Plays scenes through GameTest's Play and Type command scripts and checks the parts around the
 * levels: saved settings, menu music across scenes, the friend photo cache, screen fitting,
 * stacked windows, texture scaling and the scene preloader. Results are read from Show's text,
 * from objects found through Host, or from static state.
 */
using System.IO;
using System.Linq;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
	string Windows()
	{
		// Picks the first line of Show's text that starts with "windows:"; First throws if there
		// is none, and with no window open the trimmed result is just "windows:".
		return Show().Split('\n').First(line => line.StartsWith("windows:")).Trim();
	}

	[Fact]
	public void SoundSwitchIsKeptAcrossARestart()
	{
		Play("Map", "click SettingsButton", "wait 1", "click SoundButton");
		// Setting up again on the same data folder acts as a restart, so the sound setting must
		// come back from saved data.
		Runner.Setup(AssetsFolder, Path.Combine(folder, "data"), 1);
		Play("Map", "wait 1");
		// the channels AudioManager plays on (sound, music, voice): the last made, as Awake and Instance both run Init
		Assert.Equal(new[] { 0f, 0.5f, 0f }, Host.FindAll<AudioSource>().TakeLast(3).Select(source => source.volume));
	}

	[Fact]
	public void MenuMusicCarriesOnFromStartToMap()
	{
		Host.RegisterResource(Config.MUSIC_MENU, AudioClip.Create("main_theme1", 300f));
		Play("Start", "wait 1", "click GuestButton", "wait 2");
		Assert.True(AudioManager.Instance.IsPlayMusic());
		Assert.InRange(AudioManager.Instance.GetMusicTime(), 18.9f, 20f);
	}

	[Fact]
	public void NotificationSwitchRegistersForPushes()
	{
		// The first click turns notifications off without registering; only the second click,
		// turning them back on, registers for pushes.
		Assert.DoesNotContain("push: registered", Play("Map", "click SettingsButton", "wait 1", "click NotificationButton"));
		Assert.False(Settings.Notification);
		Assert.Contains("push: registered", Type("click NotificationButton"));
		Assert.True(Settings.Notification);
	}

	[Fact]
	public void FriendPhotoIsLoadedFromTheCacheTheSecondTime()
	{
		VkApi.StandInUserId = 2;
		Play("Start", "click VkButton", "wait 2", "click SettingsButton", "wait 1", "click LogoutButton", "wait 1", "click OkButton", "wait 2");
		VkApi.StandInUserId = 1;
		Type("click VkButton", "wait 2");
		// After both logins the cache folder holds exactly one file; overwriting it with three
		// known bytes lets the check below prove the map read the photo from the cache.
		string cached = Directory.GetFiles(Path.Combine(folder, "data", "cache")).Single();
		File.WriteAllBytes(cached, new byte[] { 1, 2, 3 });
		Type("scene Map", "wait 1");
		Texture2D photo = Host.FindAll<UiMapFriend>().Single().GetComponentInChildren<RawImage>().texture as Texture2D;
		Assert.Equal(new byte[] { 1, 2, 3 }, photo.LoadedImage);
	}

	[Theory]
	[InlineData(1080, 1920, 480f, 2f)]
	[InlineData(640, 960, 480f, 1f)]
	[InlineData(768, 1024, 512f, 1f)]
	public void ScreenFitsPhonesAndTablets(int width, int height, float size, float scale)
	{
		// For example, 1080x1920 should give orthographic size 480 and canvas scale 2, and
		// 768x1024 should give size 512 at scale 1.
		Screen.width = width;
		Screen.height = height;
		Play("Map", "wait 1");
		Assert.Equal(size, CameraController.currCamera.orthographicSize);
		Assert.All(Host.FindAll<Canvas>(), canvas => Assert.Equal(scale, canvas.scaleFactor));
	}

	[Fact]
	public void AWindowOverAnotherHidesItUntilClosed()
	{
		Play("Map", "click Level1", "wait 1", "click ShopButton", "wait 1");
		Assert.Equal("windows: ShopWindow", Windows());
		Texture background = Host.FindAll<ShopWindow>().Single().GetComponentInChildren<Image>().material.mainTexture;
		// Unity's overloaded equality makes background != null true only while the render
		// texture's native object exists; the check after closing relies on the same overload.
		Assert.True(background is RenderTexture && background != null);
		Type("click CloseButton", "wait 1");
		Assert.Equal("windows: LevelWindow", Windows());
		Assert.True(background == null); // the closed window's background render texture is destroyed
		Type("click CloseButton", "wait 1");
		Assert.Equal("windows:", Windows());
		Assert.Equal(-1, CameraController.currCamera.cullingMask);
	}

	[Fact]
	public void TextureScalerLeavesNoRenderTargetSet()
	{
		Texture2D scaled = TextureScaler.scaled(new Texture2D(64, 64), 32, 16);
		Assert.Equal(32, scaled.width);
		Assert.Null(RenderTexture.active);
	}

	[Fact]
	public void SceneChangeRunsThePreloaderInAndOut()
	{
		// At 0.2 seconds the Start scene is still current with the preloader up; half a second
		// later Map is loaded with it still showing, and one more second hides it.
		Play("Start", "click GuestButton", "wait 0.2");
		Assert.Equal(Config.SCENE_START_PATH, Host.CurrentScene);
		Assert.True(Host.FindAll<UiPreloader>().Single().gameObject.activeSelf);
		Type("wait 0.5");
		Assert.Equal(Config.SCENE_MAP_PATH, Host.CurrentScene);
		Assert.True(Host.FindAll<UiPreloader>().Single().gameObject.activeSelf);
		Type("wait 1");
		Assert.False(Host.FindAll<UiPreloader>().Single().gameObject.activeSelf);
	}
}
