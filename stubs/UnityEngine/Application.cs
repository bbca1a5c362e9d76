// Stand-in for Unity's UnityEngine.Application, RuntimePlatform, Time, Debug and the attributes the game uses
// (SerializeField, ContextMenu). The host may set platform (Host.Reset sets it back to LinuxPlayer).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Game");

		public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");

		/// <summary>
		/// Fixed at 1.0, whereas Unity returns the version set in the player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;


		public static void OpenURL(string url) { Host.Output.WriteLine("URL: " + url); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.DeltaTime; } }

		public static float time { get { return (float)Engine.Now; } }

	}

	public static class Debug
	{
		public static bool developerConsoleVisible { get; set; }

		/// <summary>
		/// Always false here; in Unity it is true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Console.Error.WriteLine(message); }

		public static void LogWarning(object message) { Console.Error.WriteLine(message); }

		public static void LogError(object message) { Console.Error.WriteLine(message); }

		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { menuItem = itemName; }
		public readonly string menuItem;
	}
}
