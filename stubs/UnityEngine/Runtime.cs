// Stands in for the Unity engine's runtime services, which are not on these machines: time, input,
// saved prefs, scene loading, and audio and physics parts that do nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeSinceLevelLoad;
		public static float timeScale = 1f;
	}

	public static class Input
	{
		public static int touchCount => Engine.touches.Count;

		public static Touch GetTouch(int index) => Engine.touches[index];
		public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum TouchPhase
	{
		Began,
		Moved
	}

	public enum KeyCode
	{
		Escape
	}

	/// <summary>
	/// Kept in a plain text file, a line a key: its type, name and value, tab-separated. The PLAYERPREFS
	/// variable names the file, else playerprefs.txt in the working folder.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";

		private static Dictionary<string, object> values;
		private static string loadedFile;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (loadedFile == file)
					return values;
				loadedFile = file;
				values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (var line in File.ReadAllLines(file))
					{
						var parts = line.Split('\t');
						if (parts.Length == 3)
							values[parts[1]] = parts[0] == "int" ? int.Parse(parts[2]) : (object)parts[2];
					}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Values.TryGetValue(key, out var value) && value is int number ? number : 0;
		public static string GetString(string key) => Values.TryGetValue(key, out var value) && value is string text ? text : "";
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);

		private static void Set(string key, object value)
		{
			Values[key] = value;
			var lines = new List<string>();
			foreach (var pair in values)
				lines.Add((pair.Value is int ? "int" : "string") + "\t" + pair.Key + "\t" + pair.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		/// <summary>
		/// Loads the scene at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Engine.levelToLoad = name;
		}

		/// <summary>
		/// There is no browser here: the address is printed.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogException(Exception exception) => Console.WriteLine(exception);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class HideInInspector : Attribute
	{
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool playOnAwake = true;

		public void Play()
		{
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A blank clip of that name.
		/// </summary>
		public static Object Load(string path) => new AudioClip { name = path };
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	public class Camera : Component
	{
	}
}
