// Stand-in for the engine's static services (UnityEngine): Time, Application, Screen, Input, Debug,
// Resources, PlayerPrefs, QualitySettings, GUIUtility, Texture2D and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The network setting of the start program ("net on|off").</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Always false in this stub, while Unity answers true when the game runs inside the
		/// Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; } = string.Empty;

		/// <summary>Where saved data lives: the PERSISTENT_DATA_PATH setting, else the user's data folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = dataPath ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "spinner-game");
				Directory.CreateDirectory(p);
				return p;
			}
			// Unity's persistentDataPath is read-only; this stub lets it be set and then drops the
			// cached PlayerPrefs so they are read again from the new folder.
			set { dataPath = value; PlayerPrefs.Reload(); }
		}
		static string dataPath;

		/// <summary>The folder that holds the stand-in scenes.</summary>
		public static string ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");

		public static void LoadLevel(string name) { Engine.QueueLoad("!" + name, new AsyncOperation()); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.QueueLoad(name, op);
			return op;
		}

		/// <summary>Builds Scenes/NAME.json; a leading '!' first unloads the scene that is there.</summary>
		internal static void BuildScene(string name)
		{
			if (name.StartsWith("!")) { name = name.Substring(1); Engine.UnloadScene(); }
			string file = Path.Combine(ScenesFolder, name + ".json");
			if (!File.Exists(file)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				ObjectTree.Build(doc.RootElement.GetProperty("roots").EnumerateArray().ToList(), false);
			loadedLevelName = name;
		}

		public static void Quit() { Engine.QuitRequested = true; }

		public static void CaptureScreenshot(string filename)
		{
			// Writes a black image of the screen size, whereas Unity saves what was actually
			// rendered.
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 here, while Unity reports the real screen resolution.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		/// <summary>Presses a key: GetKeyDown answers true for it during the next frame.</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		internal static void BeginFrame() { down = pressed; pressed = new HashSet<KeyCode>(); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Clear() { pressed.Clear(); down.Clear(); }
	}

	public static class Debug
	{
		/// <summary>Set to see b3Log's and the engine's messages on the error stream.</summary>
		public static bool Verbose = Environment.GetEnvironmentVariable("ENGINE_LOG") == "1";

		public static void Log(object message) { Engine.Logs.Add("" + message); Write("Log", message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Engine.Errors.Add("" + message); Write("Error", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Engine.Errors.Add(e.ToString()); Console.Error.WriteLine(e); }

		static void Write(string kind, object message)
		{
			if (Verbose || kind == "Error") Console.Error.WriteLine(kind + ": " + message);
		}
	}

	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Clear() { loaded.Clear(); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>A prefab is built once as an inactive template and answered as its GameObject or
		/// the component asked for; a ScriptableObject is read from JSON by field name; any other
		/// asset comes back named after its placeholder file, or null when there is none.</summary>
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			if (file.EndsWith(".json"))
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					if (typeof(ScriptableObject).IsAssignableFrom(type))
						o = (Object)ObjectTree.Convert(doc.RootElement, type, null);
					else
					{
						GameObject root = ObjectTree.Build(new[] { doc.RootElement }, true)[0];
						o = type == typeof(GameObject) || type == typeof(Object) ? root : root.GetComponent(type);
					}
				}
			else
			{
				if (type == typeof(Object)) type = file.EndsWith(".controller") ? typeof(RuntimeAnimatorController) : typeof(AudioClip);
				if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileNameWithoutExtension(file);
			}
			return loaded[key] = o;
		}
	}

	/// <summary>Saved settings, kept in a file in Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}

		internal static void Reload() { values = null; }

		/// <summary>
		/// Every set call writes the whole file at once, whereas Unity writes PlayerPrefs to disk
		/// only on Save or when the application quits.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { int r; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { float r; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
	}

	public class GUIUtility
	{
		/// <summary>
		/// Internal here and only a string in memory, while Unity's is public and reads and writes
		/// the system clipboard.
		/// </summary>
		internal static string systemCopyBuffer { get; set; } = string.Empty;
	}

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public enum TextureFormat { RGB24 }

	/// <summary>A blank image of a given size.</summary>
	public class Texture2D : Object
	{
		int width, height;

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false) { this.width = width; this.height = height; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which copies pixels from the screen, so the
		/// texture stays black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		/// <summary>A black PNG of the texture's size.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			Big(header, 0, width); Big(header, 4, height);
			header[8] = 8; header[9] = 2;
			Chunk(png, "IHDR", header);
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Big(byte[] b, int at, long v) { for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i)); }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			Big(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			Big(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}

	/// <summary>Records the calls made on a Java object; startActivity logs the intent it gets.</summary>
	public class AndroidJavaObject
	{
		/// <summary>Every intent handed to startActivity, as its recorded calls.</summary>
		public static List<string> StartedActivities = new List<string>();

		internal string className;
		internal List<string> calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public override string ToString() { return className + (calls.Count > 0 ? " " + string.Join(" ", calls) : ""); }

		public T Call<T>(string methodName, params object[] args)
		{
			// Only records the call; Unity invokes the Java method, whereas here the result is
			// this object when T is AndroidJavaObject and default(T) otherwise.
			calls.Add(methodName + "(" + string.Join(", ", args) + ")");
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)this : default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			calls.Add(methodName + "(" + string.Join(", ", args) + ")");
			if (methodName == "startActivity")
			{
				StartedActivities.Add("" + args[0]);
				Debug.Log("startActivity: " + args[0]);
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			// Answers a new recording object named after the call instead of invoking the static
			// Java method as Unity does.
			return (T)(object)new AndroidJavaObject(className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public T GetStatic<T>(string fieldName)
		{
			string name = className + "." + fieldName;
			// Answers the dotted field name as a string, or a recording object, in place of the
			// Java field's value that Unity reads.
			return typeof(T) == typeof(string) ? (T)(object)name : (T)(object)new AndroidJavaObject(name);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
