using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a clean engine with its saved data in a new temporary folder, and drives
/// the game through the start program's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataFolder = Directory.CreateTempSubdirectory().FullName;

	protected GameTest()
	{
		Engine.Reset();
		Application.persistentDataPath = DataFolder;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		AppStore.TestPays = false;
		Advertisement.NextResult = ShowResult.Finished;
		// The game's own statics start empty in a new process; a run resets its distance, revives and coins itself.
		LevelOverview.numCollisions = 0;
		PowerItemManager.shuttersOpen = false;
		foreach (string audio in new[] { "loopedSFX", "cachedClips", "volumeSource" })
			((System.Collections.IDictionary)typeof(b3Framework.b3Audio).GetField(audio, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		typeof(b3Framework.b3Audio).GetField("music", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(DataFolder, true);
	}

	/// <summary>Runs the commands and answers what they printed.</summary>
	protected static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string c in commands) Program.Run(c, output);
		return output.ToString();
	}

	/// <summary>Starts the game and waits until the title screen shows.</summary>
	protected static void Boot()
	{
		Program.Start();
		Run("wait 4");
	}

	protected static void ToLevelSelect()
	{
		Boot();
		Run("tap InvisibleStartButton", "wait 1");
	}

	/// <summary>Boots once to make the profile, changes it, and starts the engine again.</summary>
	protected static void Profile(Action change)
	{
		Boot();
		change();
		Engine.Reset();
	}

	/// <summary>Makes a level select row playable, then taps it from level select.</summary>
	protected static void PlayRow(int row, Action change = null)
	{
		Profile(() => {
			GameData.LevelState(row, "Playable");
			if (change != null) change();
		});
		ToLevelSelect();
		Run("tap LevelSelect/LevelScroller/Levels/Level " + row + "/LevelButton");
	}

	/// <summary>Where the spinning pair is along the course.</summary>
	protected static float X { get { return GameObject.Find("Player&Cam").transform.position.x; } }

	protected static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

	protected static string Text(string path) { return Find<tk2dTextMesh>(path).text; }

	protected static void NoErrors() { Assert.Empty(Engine.Errors); }

	/// <summary>The name of the music track whose placeholder ends with the given words.</summary>
	protected static string Music(string ending)
	{
		return Path.GetFileNameWithoutExtension(Directory.GetFiles(Path.Combine(Resources.Folder, "Sounds", "Music"), "*" + ending + ".*")[0]);
	}
}
