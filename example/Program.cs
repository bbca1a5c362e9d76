// The start: plays Unity's part for the game's scripts (scene loading, the frame loop, the player's input).
// dotnet run --project example -- [Start|Map|Game|Editor|Test|Cartoon] [--seed N] [--vk-user N] [--platform NAME],
// then commands on standard input.
using System;
using System.IO;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Start";
		int? seed = null;
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed" && i + 1 < args.Length)
				seed = int.Parse(args[++i]);
			else if (args[i] == "--vk-user" && i + 1 < args.Length)
				VkApi.StandInUserId = int.Parse(args[++i]);
			else if (args[i] == "--platform" && i + 1 < args.Length)
				platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]);
			else
				scene = args[i];
		}

		string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "wordgame");
		Runner.Setup(Runner.FindAssetsFolder(), dataFolder, seed);
		Application.platform = platform;
		if (!Runner.LoadScene(scene, Console.Out))
			return 1;

		string line;
		while ((line = Console.ReadLine()) != null)
			Runner.Execute(line, Console.Out);
		return 0;
	}
}
