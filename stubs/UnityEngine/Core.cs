// Stand-in for the Unity engine: value types, maths, time, settings storage, application, audio and text layout.
// Only the members the game's scripts use; art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EngineStandIn;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 size => new Vector2(width, height);
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(params int[] values) => values.Length == 0 ? 0 : values.Min();
		public static int Max(params int[] values) => values.Length == 0 ? 0 : values.Max();
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed) => generator = new System.Random(seed);

		/// <summary>An int from min up to max, max left out.</summary>
		public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

		/// <summary>A float from min to max, both in.</summary>
		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}

	/// <summary>Writes the log to Player.log in the data folder, as a built game does.</summary>
	public static class Debug
	{
		public static void Log(object message) => Write(message);

		public static void LogError(object message) => Write("Error: " + message);

		static void Write(object message)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), message + Environment.NewLine);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
	}

	public static class Application
	{
		/// <summary>The data folder: GAME_DATA_PATH where it is set, else a folder in the user's application data.</summary>
		public static string persistentDataPath =>
			Environment.GetEnvironmentVariable("GAME_DATA_PATH") is string path && path != ""
				? path
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "text-rpg");

		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; }

		/// <summary>Opens nothing: prints the address.</summary>
		public static void OpenURL(string url) => Console.WriteLine("[open address] " + url);

		public static void Quit() => Engine.QuitRequested = true;
	}

	/// <summary>Settings kept between runs, in prefs.txt in the data folder (a key, a type and a value a line).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, (char type, string value)> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

		static Dictionary<string, (char type, string value)> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, (char, string)>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] parts = line.Split('\t', 3);
						if (parts.Length == 3) values[Uri.UnescapeDataString(parts[0])] = (parts[1][0], Uri.UnescapeDataString(parts[2]));
					}
				return values;
			}
		}

		/// <summary>Reads the file again at the next call, as a new run of the program does.</summary>
		internal static void Reload() => values = null;

		static void Set(string key, char type, string value)
		{
			Values[key] = (type, value);
			Write();
		}

		static void Write()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + p.Value.type + "\t" + Uri.EscapeDataString(p.Value.value)));
		}

		static string Get(string key, char type) => Values.TryGetValue(key, out var entry) && entry.type == type ? entry.value : null;

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : 0;
		public static float GetFloat(string key) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : 0;
		public static string GetString(string key) => Get(key, 's') ?? "";
		public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value);

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Write();
		}
	}

	/// <summary>A blank placeholder for a sound: a name and a length in seconds, and no sound.</summary>
	public class AudioClip : Object
	{
		public float length { get; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	/// <summary>Plays nothing aloud: a clip "plays" for its length in game time.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = clip != null;

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		internal void Advance(float deltaTime)
		{
			if (!isPlaying) return;
			time += deltaTime;
			if (time >= clip.length) Stop();
		}
	}

	/// <summary>A blank placeholder for an image.</summary>
	public class Sprite : Object
	{
	}

	/// <summary>A blank placeholder for a font.</summary>
	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public struct TextGenerationSettings
	{
		public int fontSize;
		public Vector2 generationExtents;
	}

	/// <summary>Lays text out in lines of a fixed character width, to tell its height.</summary>
	public class TextGenerator
	{
		public float GetPreferredHeight(string text, TextGenerationSettings settings)
		{
			int fontSize = settings.fontSize > 0 ? settings.fontSize : 14;
			int perLine = Math.Max(1, (int)(settings.generationExtents.x > 0 ? settings.generationExtents.x / (fontSize * 0.5f) : 60));
			int lines = (text ?? "").Split('\n').Sum(line => Math.Max(1, (line.Length + perLine - 1) / perLine));
			return lines * fontSize * 1.2f;
		}
	}

	public static class WWW
	{
		public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}
}
