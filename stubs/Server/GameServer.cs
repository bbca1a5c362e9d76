// Stand-in for the game's web server (https://game-api.example/api.php?cmd=…) and the level server of
// Config.API_URI (http://api.game.example/api.php?cmd=…): one plain in-process server answering from its own state,
// kept in <Application.persistentDataPath>/server.json.
//
// Host side: GameServer.Start() registers it for both hosts with UnityEngine.Networking.WebServers and (re)loads the
// state from the current persistentDataPath; calling it again is harmless.
//
// Every answer is {"code":0,"data":{…}} or {"code":N,"message":"…"}. VK users come from the VK stand-in: the token
// "vk-token-<uid>" is VK user <uid>, named "Игрок <uid>"; every other VK user the server knows is a friend.
// Photo urls https://game-api.example/photo/<uid>.png are served as a blank 50x50 PNG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.Networking;

namespace Server
{
	public static class GameServer
	{
		public const string GameHost = "game-api.example";
		public const string LevelHost = "api.game.example"; // the host of Config.API_URI

		// Promo codes: code -> type (0: 50 coins, 1: 100 coins, 2: lives 24 h, 3: lives a week, 4: lives forever,
		// 5: starter pack). Each code can be used once per user.
		public static readonly Dictionary<string, int> PromoCodes = new Dictionary<string, int>
		{
			{ "COINS50-1", 0 }, { "COINS50-2", 0 }, { "COINS50-3", 0 },
			{ "COINS100-1", 1 }, { "COINS100-2", 1 }, { "COINS100-3", 1 },
			{ "LIVES24H-1", 2 }, { "LIVES24H-2", 2 }, { "LIVES24H-3", 2 },
			{ "LIVES7D-1", 3 }, { "LIVES7D-2", 3 }, { "LIVES7D-3", 3 },
			{ "LIVESFOREVER-1", 4 }, { "LIVESFOREVER-2", 4 }, { "LIVESFOREVER-3", 4 },
			{ "STARTER-1", 5 }, { "STARTER-2", 5 }, { "STARTER-3", 5 },
		};

		private static readonly JsonSerializerOptions fileOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		private static State state;
		private static string statePath;
		private static byte[] blankPng;

		public static void Start()
		{
			statePath = Path.Combine(Application.persistentDataPath, "server.json");
			state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), fileOptions) : new State();

			WebServers.Register(GameHost, Handle);
			WebServers.Register(LevelHost, Handle);
		}

		private static (int status, byte[] body) Handle(string method, string url, Dictionary<string, string> form)
		{
			Uri uri = new Uri(url);
			string path = uri.AbsolutePath;

			if (path.StartsWith("/photo/") && path.EndsWith(".png"))
				return (200, BlankPng());

			if (path != "/api.php")
				return (404, new byte[0]);

			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string pair in uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split('=', 2);
				fields[Unescape(parts[0])] = parts.Length > 1 ? Unescape(parts[1]) : "";
			}
			if (form != null)
			{
				foreach (KeyValuePair<string, string> field in form)
					fields[field.Key] = field.Value;
			}

			return (200, Encoding.UTF8.GetBytes(JSON.JsonEncode(Run(fields))));
		}

		private static Hashtable Run(Dictionary<string, string> fields)
		{
			switch (Field(fields, "cmd"))
			{
				case "users.guest": return Guest();
				case "users.completeVk": return CompleteVk(fields);
				case "users.setLevels": return SetLevels(fields);
				case "users.getMapFriends": return GetMapFriends(fields);
				case "users.getLevelFriends": return GetLevelFriends(fields);
				case "users.getFriends": return GetFriends(fields);
				case "users.useCode": return UseCode(fields);
				case "levels.list": return ListLevels();
				case "levels.get": return GetLevel(fields);
				case "levels.set": return SetLevel(fields);
				default: return Fail(1000, "Неизвестная команда");
			}
		}

		// users.guest -> {id, session_key, levels: []}
		private static Hashtable Guest()
		{
			User user = NewUser(0, null);
			Save();

			return Ok(new Hashtable { { "id", user.id }, { "session_key", user.session_key }, { "levels", new ArrayList() } });
		}

		// users.completeVk (access_token [, session_key]) -> {id, session_key, access_token, name, photo_url, levels}
		private static Hashtable CompleteVk(Dictionary<string, string> fields)
		{
			string token = Field(fields, "access_token");
			int vkId = VkIdOf(token);
			if (vkId == 0)
				return Fail(4000, "Авторизационный ключ vk.com недействителен");

			User user = state.users.Find(u => u.vk_id == vkId);
			if (user == null)
			{
				User guest = UserOf(Field(fields, "session_key"));
				if (guest != null && guest.vk_id == 0)
				{
					user = guest;
					user.vk_id = vkId;
				}
				else
					user = NewUser(vkId, token);
			}
			user.access_token = token;
			Save();

			ArrayList levels = new ArrayList();
			foreach (LevelRecord level in user.levels.OrderBy(l => l.id))
				levels.Add(new Hashtable { { "id", level.id }, { "stars", level.stars }, { "score", level.score } });

			return Ok(new Hashtable
			{
				{ "id", user.id }, { "session_key", user.session_key }, { "access_token", token },
				{ "name", NameOf(vkId) }, { "photo_url", PhotoOf(vkId) }, { "levels", levels }
			});
		}

		// users.setLevels (session_key, levels: JSON [{id, stars, score}]) -> {}; keeps the best stars and score per level
		private static Hashtable SetLevels(Dictionary<string, string> fields)
		{
			User user = UserOf(Field(fields, "session_key"));
			if (user == null)
				return BadSession();

			ArrayList levels = JSON.JsonDecode(Field(fields, "levels") ?? "") as ArrayList;
			if (levels == null)
				return BadRequest();

			foreach (object item in levels)
			{
				Hashtable level = item as Hashtable;
				if (level == null || !(level["id"] is int) || !(level["stars"] is int) || !(level["score"] is int))
					return BadRequest();
			}

			foreach (Hashtable level in levels)
			{
				int id = (int)level["id"];
				LevelRecord record = user.levels.Find(l => l.id == id);
				if (record == null)
					user.levels.Add(record = new LevelRecord { id = id });

				record.stars = Math.Max(record.stars, (int)level["stars"]);
				record.score = Math.Max(record.score, (int)level["score"]);
			}
			Save();

			return Ok(new Hashtable());
		}

		// users.getMapFriends (session_key) -> {friends: [{name, photo_url, level_id}]}, level_id the friend's highest level
		private static Hashtable GetMapFriends(Dictionary<string, string> fields)
		{
			User user = UserOf(Field(fields, "session_key"));
			if (user == null)
				return BadSession();

			ArrayList friends = new ArrayList();
			foreach (User friend in FriendsOf(user))
			{
				int levelId = friend.levels.Count == 0 ? 1 : friend.levels.Max(l => l.id);
				friends.Add(new Hashtable { { "name", NameOf(friend.vk_id) }, { "photo_url", PhotoOf(friend.vk_id) }, { "level_id", levelId } });
			}

			return Ok(new Hashtable { { "friends", friends } });
		}

		// users.getLevelFriends (session_key, level_id) -> {friends: [{name, photo_url, score}]} of friends who have the level
		private static Hashtable GetLevelFriends(Dictionary<string, string> fields)
		{
			User user = UserOf(Field(fields, "session_key"));
			if (user == null)
				return BadSession();

			int levelId;
			if (!int.TryParse(Field(fields, "level_id"), out levelId))
				return BadRequest();

			ArrayList friends = new ArrayList();
			foreach (User friend in FriendsOf(user))
			{
				LevelRecord record = friend.levels.Find(l => l.id == levelId);
				if (record != null)
					friends.Add(new Hashtable { { "name", NameOf(friend.vk_id) }, { "photo_url", PhotoOf(friend.vk_id) }, { "score", record.score } });
			}

			return Ok(new Hashtable { { "friends", friends } });
		}

		// users.getFriends (session_key) -> {friends: [count, {uid, first_name, last_name, photo_50}, …]}, as VK answers
		private static Hashtable GetFriends(Dictionary<string, string> fields)
		{
			User user = UserOf(Field(fields, "session_key"));
			if (user == null)
				return BadSession();

			List<User> known = FriendsOf(user);
			ArrayList friends = new ArrayList { known.Count };
			foreach (User friend in known)
			{
				friends.Add(new Hashtable
				{
					{ "uid", friend.vk_id }, { "first_name", "Игрок" }, { "last_name", friend.vk_id.ToString() },
					{ "photo_50", PhotoOf(friend.vk_id) }
				});
			}

			return Ok(new Hashtable { { "friends", friends } });
		}

		// users.useCode (session_key, code) -> {type}
		private static Hashtable UseCode(Dictionary<string, string> fields)
		{
			User user = UserOf(Field(fields, "session_key"));
			if (user == null)
				return BadSession();

			string code = Field(fields, "code") ?? "";
			int type;
			if (!PromoCodes.TryGetValue(code, out type))
				return Fail(2001, "Промо-код не найден");
			if (user.used_codes.Contains(code))
				return Fail(2002, "Промо-код уже использован");

			user.used_codes.Add(code);
			Save();

			return Ok(new Hashtable { { "type", type } });
		}

		// levels.list -> {levels: [id, …]}
		private static Hashtable ListLevels()
		{
			return Ok(new Hashtable { { "levels", new ArrayList(state.level_files.Keys.ToList()) } });
		}

		// levels.get (id) -> {id, level: base64 of the level file}
		private static Hashtable GetLevel(Dictionary<string, string> fields)
		{
			int id;
			string level;
			if (!int.TryParse(Field(fields, "id"), out id) || !state.level_files.TryGetValue(id, out level))
				return Fail(3001, "Уровень не найден");

			return Ok(new Hashtable { { "id", id }, { "level", level } });
		}

		// levels.set (id, level: base64 of the level file) -> {}
		private static Hashtable SetLevel(Dictionary<string, string> fields)
		{
			int id;
			string level = Field(fields, "level");
			if (!int.TryParse(Field(fields, "id"), out id) || level == null || !Convert.TryFromBase64String(level, new byte[level.Length], out _))
				return BadRequest();

			state.level_files[id] = level;
			Save();

			return Ok(new Hashtable());
		}

		private static User NewUser(int vkId, string token)
		{
			User user = new User { id = state.next_id++, session_key = Guid.NewGuid().ToString("N"), vk_id = vkId, access_token = token };
			state.users.Add(user);
			return user;
		}

		private static User UserOf(string sessionKey)
		{
			return string.IsNullOrEmpty(sessionKey) ? null : state.users.Find(u => u.session_key == sessionKey);
		}

		private static List<User> FriendsOf(User user)
		{
			if (user.vk_id == 0)
				return new List<User>();

			return state.users.FindAll(u => u.vk_id != 0 && u.vk_id != user.vk_id);
		}

		private static int VkIdOf(string token)
		{
			int vkId;
			if (token == null || !token.StartsWith(VkApi.TokenPrefix) || !int.TryParse(token.Substring(VkApi.TokenPrefix.Length), out vkId) || vkId <= 0)
				return 0;
			return vkId;
		}

		private static string NameOf(int vkId)
		{
			return "Игрок " + vkId;
		}

		private static string PhotoOf(int vkId)
		{
			return "https://" + GameHost + "/photo/" + vkId + ".png";
		}

		private static string Field(Dictionary<string, string> fields, string name)
		{
			string value;
			return fields.TryGetValue(name, out value) ? value : null;
		}

		private static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		private static Hashtable Ok(Hashtable data)
		{
			return new Hashtable { { "code", 0 }, { "data", data } };
		}

		private static Hashtable Fail(int code, string message)
		{
			return new Hashtable { { "code", code }, { "message", message } };
		}

		private static Hashtable BadSession()
		{
			return Fail(1001, "Сессия не найдена, войдите заново");
		}

		private static Hashtable BadRequest()
		{
			return Fail(1002, "Неверные параметры запроса");
		}

		private static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(statePath));
			File.WriteAllText(statePath, JsonSerializer.Serialize(state, fileOptions));
		}

		// A 50x50 light grey PNG (RGB, no filtering).
		private static byte[] BlankPng()
		{
			if (blankPng != null)
				return blankPng;

			const int size = 50;
			byte[] pixels = new byte[size * (1 + size * 3)];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = (byte)(i % (1 + size * 3) == 0 ? 0 : 0xC8);

			MemoryStream idat = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(idat, CompressionLevel.Optimal, true))
				zlib.Write(pixels, 0, pixels.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			WriteChunk(png, "IHDR", new byte[] { 0, 0, 0, size, 0, 0, 0, size, 8, 2, 0, 0, 0 });
			WriteChunk(png, "IDAT", idat.ToArray());
			WriteChunk(png, "IEND", new byte[0]);

			return blankPng = png.ToArray();
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			WriteBigEndian(stream, (uint)data.Length);
			stream.Write(typeAndData, 0, typeAndData.Length);
			WriteBigEndian(stream, Crc32(typeAndData));
		}

		private static void WriteBigEndian(Stream stream, uint value)
		{
			stream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
		}

		private static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		private class State
		{
			public int next_id = 1;
			public List<User> users = new List<User>();
			public SortedDictionary<int, string> level_files = new SortedDictionary<int, string>();
		}

		private class User
		{
			public int id;
			public string session_key;
			public int vk_id;
			public string access_token;
			public List<LevelRecord> levels = new List<LevelRecord>();
			public List<string> used_codes = new List<string>();
		}

		private class LevelRecord
		{
			public int id;
			public int stars;
			public int score;
		}
	}
}
