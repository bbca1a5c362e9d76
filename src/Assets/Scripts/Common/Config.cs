/*
 * Game-wide constants: links, scene paths, economy and timing values, UI colours, and Resources
 * paths for the music and sounds that AudioManager loads. const values are copied into calling
 * code at compile time, so changing one needs the callers rebuilt. The static readonly colours,
 * paths and arrays are read at run time. IS_DEBUG is the only field that can change while running.
 */
using UnityEngine;

public class Config
{
	public const string API_URI = "http://api.game.example/api.php?cmd=";
	public const string SITE_URI = "http://studio.example/";
	public const string SOCIAL_URI = "https://social.example/game";
	public const string VKGAMES_URI = "https://vk.com/vkgames";
	public const string APPLE_APP_URI = "https://itunes.apple.com/us/app/example-game/idYOUR_APP_ID";
	public const string GOOGLE_APP_URI = "market://details?id=com.example.game#details-reviews";

	public const string UNITY_ADS_VIDEO = "video";
	public const string UNITY_ADS_REWARDED_VIDEO = "rewardedVideo";

	public const string SCENE_MAIN_PATH = "Scenes/MainScene";
	public const string SCENE_START_PATH = "Scenes/StartScene";
	public const string SCENE_MAP_PATH = "Scenes/MapScene";
	public const string SCENE_CARTOON_PATH = "Scenes/CartoonScene";
	public const string SCENE_GAME_PATH = "Scenes/GameScene";
	public const string SCENE_EDITOR_PATH = "Scenes/EditorScene";
	public const string SCENE_TEST_PATH = "Scenes/TestScene";

	public const int ADD_ENDED_STEPS = 2;
	public const int REMOVE_ENDED_ROWS = 2;
	public const int COINS_START = 20;
	public const int COINS_SOCIAL_LOGIN = 15;
	public const int COINS_ENDED_STEPS = 15;
	public const int COINS_ENDED_ROWS = 15;
	public const int COINS_ADD_TICKETS = 20;
	public const int COINS_INVITE_FRIEND = 5;
	public const int BOOST_START = 1;
	/// <summary>
	/// 24 hours × 60 minutes × 60 seconds × 10,000,000. At .NET's ten million ticks per second,
	/// this equals one day in tick units.
	/// </summary>
	public const long TICKETS_DELTA_TIME = 24 * 60 * 60 * 10000000L;
	public const int ENERGY_MAX = 3;
	/// <summary>
	/// 15 minutes expressed the same way, in ticks.
	/// </summary>
	public const long ENERGY_DELTA_TIME = 15 * 60 * 10000000L;
	public const int SCORE_ONE_CHIP = 1;
	public const int SCORE_ONE_STEP = 25;


	/// <summary>
	/// Static and not const, so it can be switched at run time and every reader sees the change.
	/// </summary>
	public static bool IS_DEBUG = false;

	/// <summary>
	/// Color is a struct and can't be const, so colours are static readonly. The three-argument
	/// constructor leaves alpha at 1.
	/// </summary>
	public static readonly Color COLOR_LIGHTYELLOW = new Color(0.972549f,0.93333334f,0.8901961f);
	public static readonly Color COLOR_WHITESMOKE = new Color(0.92941177f,0.9411765f,0.9529412f);
	public static readonly Color COLOR_LIGHTGRAY = new Color(0.85882354f,0.85490197f,0.8745098f);
	public static readonly Color COLOR_RED = new Color(0.8745098f,0.32156864f,0.3882353f);
	public static readonly Color COLOR_YELLOW = new Color(0.99215686f,0.8039216f,0.41960785f);
	public static readonly Color COLOR_GREEN = new Color(0.4745098f,0.75686276f,0.5921569f);
	public static readonly Color COLOR_LIGHTBLUE = new Color(0.64705884f,0.83137256f,0.8352941f);
	public static readonly Color COLOR_BLUE = new Color(0.44705883f,0.5411765f,0.7529412f);
	public static readonly Color COLOR_GRAY = new Color(0.54509807f,0.54901963f,0.5647059f);
	public static readonly Color COLOR_CADEBLUE = new Color(0.27058825f,0.34117648f,0.39607844f);
	public static readonly Color COLOR_DARKBLUE = new Color(0.20392157f,0.2509804f,0.30588236f);
	public static readonly Color COLOR_BG = new Color(0.4f,0.4f,0.4f);
	/// <summary>
	/// LetterChipObject.SetSituation and SetFind apply these four colours. COLOR_LETTER_FIND has
	/// the same components as COLOR_YELLOW.
	/// </summary>
	public static readonly Color COLOR_LETTER_SELECT = new Color(0.9137255f,0.5254902f,0.57254905f);
	public static readonly Color COLOR_LETTER_ACTIVE = new Color(0.4745098f,0.7607843f,0.5921569f);
	public static readonly Color COLOR_LETTER_ACTIVE2 = new Color(0.44705883f,0.54509807f,0.75686276f);
	public static readonly Color COLOR_LETTER_FIND = new Color(0.99215686f,0.8039216f,0.41960785f);

	/// <summary>
	/// Paths are relative to a Resources folder and have no file extension, as Resources.Load
	/// expects. AudioManager passes them through unchanged.
	/// </summary>
	public static readonly string MUSIC_MENU = "Music/main_theme1";
	public static readonly string MUSIC_CARTOON = "Music/ingame_music1";
	/// <summary>
	/// The first entry is the same clip as MUSIC_CARTOON.
	/// </summary>
	public static readonly string[] MUSIC_GAME = new string[]{
		"Music/ingame_music1",
		"Music/ingame_music2",
		"Music/ingame_music3",
		"Music/ingame_music4",
		"Music/ingame_music5"
	};
	public static readonly string SOUND_CLICK_1 = "Sounds/click_1";
	public static readonly string SOUND_CLICK_2 = "Sounds/click_2";
	public static readonly string SOUND_SELECT_1 = "Sounds/select_1";
	public static readonly string SOUND_MATCH_3 = "Sounds/match_3";
	public static readonly string SOUND_MATCH_5 = "Sounds/match_5";
	/// <summary>
	/// LetterChipObject.PlayDelete picks one entry at random on every deletion.
	/// </summary>
	public static readonly string[] SOUND_DELETES = new string[]{
		"Sounds/delete_1",
		"Sounds/delete_2",
		"Sounds/delete_3"
	};
	public static readonly string SOUND_WIN = "Sounds/win";
	public static readonly string SOUND_WINDOW_WIN = "Sounds/window_win";
	public static readonly string SOUND_WINDOW_LOSS = "Sounds/window_lose";
	public static readonly string SOUND_SHOP_PURCASE = "Sounds/purchase";
	public static readonly string SOUND_SHOP_SHOW = "Sounds/store_open";
	public static readonly string[] SOUND_BULETS = new string[]{
		"Sounds/rocket",
		"Sounds/rocket2"
	};
	public static readonly string SOUND_SPINNER = "Sounds/spinner";
	public static readonly string SOUND_SPINNER_REWARD = "Sounds/spinner_reward";
	public static readonly string SOUND_KEY = "Sounds/key";
	public static readonly string SOUND_FALSE = "Sounds/wrong";
	public static readonly string SOUND_CHAIN = "Sounds/chain";

	/// <summary>
	/// Both degree sounds name the same clip as SOUND_CHAIN. Each is a separate string, so editing
	/// one leaves the others unchanged.
	/// </summary>
	public static readonly string SOUND_DEGREE_FREEZE = "Sounds/chain";
	public static readonly string SOUND_DEGREE_LOCKED = "Sounds/chain";

	public static readonly string SOUND_PARASITE_CREATE = "Sounds/parasite_appear";
	public static readonly string SOUND_PARASITE_DELETE = "Sounds/parasite_dissappear";

	public static readonly string SOUND_BONUS_CREATE = "Sounds/bonus_spawn";
	public static readonly string SOUND_BONUS_BOMB = "Sounds/bomb";
	public static readonly string SOUND_BONUS_ROW = "Sounds/cannon";
	public static readonly string SOUND_BONUS_FIREWORK = "Sounds/fire_works";

	/// <summary>
	/// All three boost sounds currently name the same clip.
	/// </summary>
	public static readonly string SOUND_BOOST_SWAP = "Sounds/swap_booster";
	public static readonly string SOUND_BOOST_BREAK = "Sounds/swap_booster";
	public static readonly string SOUND_BOOST_REMOVE = "Sounds/swap_booster";

	public static readonly string[] SOUND_STARTS = new string[]{
		"Sounds/star_1",
		"Sounds/star_2",
		"Sounds/star_3"
	};
}
