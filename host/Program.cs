using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using b3Framework;

/// <summary>
/// The start program: loads the first scene, initialises the debug console as its plug-in's loader
/// would, then runs one command a line, each followed by one frame:
/// tap PATH, press PATH, release PATH, key NAME, wait SECONDS, net on|off, screen, quit.
/// </summary>
public static class Program
{
	public const string FirstScene = "Boot";

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Run(line, Console.Out);
		return 0;
	}

	/// <summary>Loads the first scene and runs its first frame.</summary>
	public static void Start()
	{
		Application.LoadLevel(FirstScene);
		SRDebug.Init();
		Engine.Step();
	}

	/// <summary>Runs one command and the frame after it.</summary>
	public static void Run(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "":
				return;
			case "wait":
				Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				return;
			case "tap":
			case "press":
			case "release":
				tk2dUIItem item = FindItem(arg);
				if (item == null) { output.WriteLine("nothing to " + words[0] + " at " + arg); break; }
				if (words[0] != "release") item.Press();
				if (words[0] != "press") item.Release();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				break;
			case "net":
				Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "screen":
				PrintScreen(output);
				break;
			case "quit":
				Application.Quit();
				return;
			default:
				output.WriteLine("unknown command: " + line);
				return;
		}
		Engine.Step();
	}

	/// <summary>The button with that caption in the open dialog, or the touchable item at a path of
	/// object names.</summary>
	public static tk2dUIItem FindItem(string path)
	{
		GameObject go = null, dialog = OpenDialog();
		if (dialog != null)
			go = dialog.GetComponentsInChildren<tk2dUIItem>()
				.Where(i => i.GetComponentsInChildren<tk2dTextMesh>().Any(t => t.text == path))
				.Select(i => i.gameObject).LastOrDefault();
		go = go ?? GameObject.Find(path);
		for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
		{
			tk2dUIItem item = t.GetComponent<tk2dUIItem>();
			BoxCollider collider = t.GetComponent<BoxCollider>();
			if (item != null) return item.enabled && (collider == null || collider.enabled) ? item : null;
		}
		return null;
	}

	/// <summary>Prints the current screen, the open dialog's title, the music playing and every
	/// active text mesh in view as "path: text".</summary>
	static void PrintScreen(TextWriter output)
	{
		output.WriteLine("screen: " + (ScreenShown() ? b3Screen.CurrentScreen() : Application.loadedLevelName));
		GameObject dialog = OpenDialog();
		if (dialog != null)
			output.WriteLine("dialog: " + dialog.transform.Find("Title").GetComponent<tk2dTextMesh>().text);
		GameObject core = GameObject.Find("b3Obj");
		AudioSource music = core == null ? null : core.GetComponent<AudioSource>();
		output.WriteLine("music: " + (music != null && music.isPlaying ? music.clip.name : "none"));
		Camera camera = Camera.main;
		foreach (tk2dTextMesh text in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
		{
			Vector3 scale = text.transform.lossyScale;
			if (text.text == string.Empty || scale.x == 0 || scale.y == 0 || camera != null && !InView(text.transform, camera.transform.position)) continue;
			output.WriteLine(PathOf(text.transform) + ": " + text.text.Replace("\n", " ") + (text.color.a == 0 ? " (hidden)" : ""));
		}
	}

	/// <summary>The dialog box, while it shows.</summary>
	static GameObject OpenDialog()
	{
		GameObject dialog = GameObject.Find("DialogBox(Clone)");
		return dialog != null && dialog.GetComponent<b3Panel>().isVisible ? dialog : null;
	}

	/// <summary>Whether the current screen is still there; the scenes without screens show none.</summary>
	static bool ScreenShown()
	{
		try { return b3Screen.get(b3Screen.CurrentScreen()) != null; }
		catch (Exception) { return false; }
	}

	/// <summary>Within the camera's view and the visible part of any scrolled area around it.</summary>
	static bool InView(Transform text, Vector3 camera)
	{
		Vector3 p = text.position;
		for (Transform t = text; t != null; t = t.parent)
		{
			tk2dUIScrollableArea area = t.GetComponent<tk2dUIScrollableArea>();
			bool x = area != null && area.scrollAxes == tk2dUIScrollableArea.Axes.XAxis;
			if (area != null && Math.Abs(x ? p.x - t.position.x : p.y - t.position.y) > area.VisibleAreaLength / 2) return false;
		}
		float w = tk2dCamera.Instance == null ? UnityEngine.Screen.width : tk2dCamera.Instance.nativeResolutionWidth;
		float h = tk2dCamera.Instance == null ? UnityEngine.Screen.height : tk2dCamera.Instance.nativeResolutionHeight;
		return Math.Abs(p.x - camera.x) <= w / 2 && Math.Abs(p.y - camera.y) <= h / 2;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
