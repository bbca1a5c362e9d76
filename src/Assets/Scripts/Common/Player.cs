/*
 * Static accessors over PlayerPrefs for the player's profile, coins, boosters, energy, tickets and
 * ad, rating and purchase flags. Each read returns a default when its key is missing, and each
 * write goes straight to PlayerPrefs. Timestamps are DateTime tick counts stored as strings by
 * GetLong and SetLong. The instance fields score and steps are the only state not saved. Wipe
 * deletes every key so the defaults apply again.
 */
using System;
using UnityEngine;

public class Player
{
	private const string KEY_ID = "player_id";
	private const string KEY_SESSION_KEY = "player_session_key";
	private const string KEY_ACCESS_TOKEN = "player_access_token";
	private const string KEY_NAME = "player_name";
	private const string KEY_PHOTO_URL = "player_photo_url";
	private const string KEY_COINS = "player_coins";
	/// <summary>
	/// A prefix: the boost type's enum name is appended, giving keys such as "player_boost_Swap".
	/// </summary>
	private const string KEY_BOOST = "player_boost_";
	private const string KEY_ENERGY = "player_energy";
	private const string KEY_LAST_DATE_ENERGY = "player_last_date_energy";
	private const string KEY_IS_ENERGY_INFINITY = "player_is_energy_infinity";
	private const string KEY_END_DATE_ENERGY_INFINITY = "player_end_date_energy_infinity";
	private const string KEY_TICKETS = "player_tickets";
	private const string KEY_LAST_DATE_TICKETS = "player_last_date_tickets";
	private const string KEY_IS_SHOW_ADS = "player_is_show_ads";
	private const string KEY_SHOW_ADS_COUNT = "player_show_ads_count";
	private const string KEY_IS_RATE_APP = "player_is_rate_app";
	private const string KEY_IS_PURCHASED_STARTER_PACK = "player_is_purchased_starter_pack";

	public int score;
	public int steps;

	public static int Id
	{
		get { return PlayerPrefs.GetInt(KEY_ID, 0); }
		set { PlayerPrefs.SetInt(KEY_ID, value); }
	}

	public static string SessionKey
	{
		get { return PlayerPrefs.GetString(KEY_SESSION_KEY, string.Empty); }
		set { PlayerPrefs.SetString(KEY_SESSION_KEY, value); }
	}

	public static string AccessToken
	{
		get { return PlayerPrefs.GetString(KEY_ACCESS_TOKEN, string.Empty); }
		set { PlayerPrefs.SetString(KEY_ACCESS_TOKEN, value); }
	}

	public static string Name
	{
		get { return PlayerPrefs.GetString(KEY_NAME, string.Empty); }
		set { PlayerPrefs.SetString(KEY_NAME, value); }
	}

	public static string PhotoUrl
	{
		get { return PlayerPrefs.GetString(KEY_PHOTO_URL, string.Empty); }
		set { PlayerPrefs.SetString(KEY_PHOTO_URL, value); }
	}

	public static int Coins
	{
		get { return PlayerPrefs.GetInt(KEY_COINS, Config.COINS_START); }
		set { PlayerPrefs.SetInt(KEY_COINS, value); }
	}

	public static int BoostSwap
	{
		get { return GetBoost(E_BoostType.Swap); }
		set { SetBoost(E_BoostType.Swap, value); }
	}

	public static int BoostBreak
	{
		get { return GetBoost(E_BoostType.Break); }
		set { SetBoost(E_BoostType.Break, value); }
	}

	public static int BoostRemove
	{
		get { return GetBoost(E_BoostType.Remove); }
		set { SetBoost(E_BoostType.Remove, value); }
	}

	public static int BoostFind
	{
		get { return GetBoost(E_BoostType.Find); }
		set { SetBoost(E_BoostType.Find, value); }
	}

	public static int GetBoost(E_BoostType boostType)
	{
		// A boost never stored reads as Config.BOOST_START.
		return PlayerPrefs.GetInt(KEY_BOOST + boostType, Config.BOOST_START);
	}

	public static void AddBoost(E_BoostType boostType, int count)
	{
		// A negative count subtracts, and no lower bound is applied here.
		SetBoost(boostType, GetBoost(boostType) + count);
	}

	private static void SetBoost(E_BoostType boostType, int value)
	{
		PlayerPrefs.SetInt(KEY_BOOST + boostType, value);
	}

	public static int Energy
	{
		// Defaults to Config.ENERGY_MAX, so a new player starts with full energy.
		get { return PlayerPrefs.GetInt(KEY_ENERGY, Config.ENERGY_MAX); }
		set { PlayerPrefs.SetInt(KEY_ENERGY, value); }
	}

	// the part of a refill already waited for is kept
	public static void AddEnergy(int energy)
	{
		long now = DateTime.UtcNow.Ticks;
		// If ENERGY_DELTA_TIME is 100 ticks and 250 have passed, the remainder is 50, so
		// LastDateEnergy becomes now - 50 and the next refill is still 50 ticks away.
		LastDateEnergy = now - (now - LastDateEnergy) % Config.ENERGY_DELTA_TIME;
		Energy = Mathf.Min(Energy + energy, Config.ENERGY_MAX);
	}

	// losing a life from full starts the refill timer
	public static void RemovEnregy()
	{
		// The timer is reset only when energy was full, so a refill already counting keeps its
		// progress.
		if (Energy >= Config.ENERGY_MAX)
		{
			LastDateEnergy = DateTime.UtcNow.Ticks;
		}
		Energy -= 1;
	}

	public static long LastDateEnergy
	{
		get { return GetLong(KEY_LAST_DATE_ENERGY); }
		set { SetLong(KEY_LAST_DATE_ENERGY, value); }
	}

	public static bool IsEnergyInfinity
	{
		get { return PlayerPrefs.GetInt(KEY_IS_ENERGY_INFINITY, 0) == 1; }
		set { PlayerPrefs.SetInt(KEY_IS_ENERGY_INFINITY, value ? 1 : 0); }
	}

	public static long EndDateEnergyInfinity
	{
		get { return GetLong(KEY_END_DATE_ENERGY_INFINITY); }
		set { SetLong(KEY_END_DATE_ENERGY_INFINITY, value); }
	}

	public static int Tickets
	{
		get { return PlayerPrefs.GetInt(KEY_TICKETS, 0); }
		set { PlayerPrefs.SetInt(KEY_TICKETS, value); }
	}

	public static void AddTickets(int tickets)
	{
		Tickets += tickets;
	}

	// spending a ticket starts the day until the free one
	public static void RemovTickets()
	{
		Tickets -= 1;
		LastDateTickets = DateTime.UtcNow.Ticks;
	}

	public static long LastDateTickets
	{
		get { return GetLong(KEY_LAST_DATE_TICKETS); }
		set { SetLong(KEY_LAST_DATE_TICKETS, value); }
	}

	public static bool IsShowAds
	{
		// Defaults to true, so ads are shown until the flag is cleared.
		get { return PlayerPrefs.GetInt(KEY_IS_SHOW_ADS, 1) == 1; }
		set { PlayerPrefs.SetInt(KEY_IS_SHOW_ADS, value ? 1 : 0); }
	}

	public static int ShowAdsCount
	{
		get { return PlayerPrefs.GetInt(KEY_SHOW_ADS_COUNT, 0); }
		set { PlayerPrefs.SetInt(KEY_SHOW_ADS_COUNT, value); }
	}

	public static bool IsRateApp
	{
		get { return PlayerPrefs.GetInt(KEY_IS_RATE_APP, 0) == 1; }
		set { PlayerPrefs.SetInt(KEY_IS_RATE_APP, value ? 1 : 0); }
	}

	public static bool IsPurchasedStarterPack
	{
		get { return PlayerPrefs.GetInt(KEY_IS_PURCHASED_STARTER_PACK, 0) == 1; }
		set { PlayerPrefs.SetInt(KEY_IS_PURCHASED_STARTER_PACK, value ? 1 : 0); }
	}

	public static void Wipe()
	{
		PlayerPrefs.DeleteKey(KEY_ID);
		PlayerPrefs.DeleteKey(KEY_SESSION_KEY);
		PlayerPrefs.DeleteKey(KEY_ACCESS_TOKEN);
		PlayerPrefs.DeleteKey(KEY_NAME);
		PlayerPrefs.DeleteKey(KEY_PHOTO_URL);
		PlayerPrefs.DeleteKey(KEY_COINS);
		// Deletes one key per boost type below Count, built the same way GetBoost builds them.
		for (int i = 0; i < (int)E_BoostType.Count; i++)
		{
			PlayerPrefs.DeleteKey(KEY_BOOST + (E_BoostType)i);
		}
		PlayerPrefs.DeleteKey(KEY_ENERGY);
		PlayerPrefs.DeleteKey(KEY_LAST_DATE_ENERGY);
		PlayerPrefs.DeleteKey(KEY_IS_ENERGY_INFINITY);
		PlayerPrefs.DeleteKey(KEY_END_DATE_ENERGY_INFINITY);
		PlayerPrefs.DeleteKey(KEY_TICKETS);
		PlayerPrefs.DeleteKey(KEY_LAST_DATE_TICKETS);
		PlayerPrefs.DeleteKey(KEY_IS_SHOW_ADS);
		PlayerPrefs.DeleteKey(KEY_SHOW_ADS_COUNT);
		PlayerPrefs.DeleteKey(KEY_IS_RATE_APP);
		PlayerPrefs.DeleteKey(KEY_IS_PURCHASED_STARTER_PACK);
	}

	private static long GetLong(string key)
	{
		// A missing key reads as "0" and gives 0, while a stored string that isn't a whole number
		// makes long.Parse throw.
		return long.Parse(PlayerPrefs.GetString(key, "0"));
	}

	private static void SetLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString());
	}
}
