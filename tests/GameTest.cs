/*
 * Base for every test class. Each test gets its own temp folder with a copy of the game's
 * Resources, has the static game state the tests touch reset, and gets the runner set up on that
 * folder. Dispose resets the host and deletes the folder. Play loads a scene and runs commands,
 * Type runs more commands in the current scene, and Show prints the screen. Tests are not run in
 * parallel because the host, runner and game managers are static.
 */
using System;
using System.IO;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine, player, server and copy of the game's Resources in a temp folder; the scenes are the example's own.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a new GUID and its own folder.
	/// </summary>
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "wordgame-tests", Guid.NewGuid().ToString("N"));

	protected string AssetsFolder
	{
		get { return Path.Combine(folder, "Assets"); }
	}

	protected GameTest()
	{
		// Level files the tests write go into this copy, not into the project's Resources.
		CopyFolder(Path.Combine(Runner.FindAssetsFolder(), "Resources"), Path.Combine(AssetsFolder, "Resources"));
		// Statics outlive the test instance, so sign-in, purchases, found words, the current level
		// and flags are reset here.
		VkApi.VkApiInstance.Logout();
		VkApi.StandInUserId = 1;
		StandInStore.SetPaid(false);
		HiddenManager.Instance.foundWords.Clear();
		LevelManager.CurrLevelIndex = 0;
		RateWindow.isShowRateApp = false;
		Config.IS_DEBUG = false;
		Runner.Setup(AssetsFolder, Path.Combine(folder, "data"), 1);
	}

	static void CopyFolder(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from))
			File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
		foreach (string dir in Directory.GetDirectories(from))
			CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
	}

	// Loads the scene and types the commands; returns what was printed.
	protected string Play(string scene, params string[] commands)
	{
		StringWriter output = new StringWriter();
		Host.Output = output;
		Assert.True(Runner.LoadScene(scene, output));
		// output holds what the scene load printed; Type swaps Host.Output to its own writer, so
		// the two texts are joined.
		return output + Type(commands);
	}

	protected string Type(params string[] commands)
	{
		StringWriter output = new StringWriter();
		Host.Output = output;
		foreach (string command in commands)
			Runner.Execute(command, output);
		// Any error the host recorded while the commands ran fails the test, so each Type is also
		// a check.
		Assert.Empty(Host.Errors);
		return output.ToString();
	}

	protected string Show()
	{
		return Type("show");
	}

	public void Dispose()
	{
		Host.Reset();
		// Output goes back to the console, away from the finished test's writer.
		Host.Output = Console.Out;
		Directory.Delete(folder, true);
	}
}
