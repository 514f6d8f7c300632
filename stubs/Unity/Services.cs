// Stands in for Unity's Time, Input, KeyCode, PlayerPrefs, SceneManager, Debug, Application and
// Cursor: state that the host sets and the scripts read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public enum KeyCode { F1, Joystick1Button1 }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void Set(string button, bool isHeld)
		{
			if (isHeld && held.Add(button)) {
				down.Add(button);
			}
			else if (!isHeld) {
				held.Remove(button);
			}
		}

		internal static void EndFrame()
		{
			down.Clear();
			keysDown.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			held.Clear();
			axes.Clear();
		}

		/// <summary>
		/// A button or axis that was never set reads as not held or 0, where Unity throws for names
		/// missing from its input settings.
		/// </summary>
		public static bool GetButton(string button) { return held.Contains(button); }
		public static bool GetButtonDown(string button) { return down.Contains(button); }
		public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float value) ? value : 0f; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	/// <summary>Typed keys, saved to the file that the host names and read back from it at start.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Open(string path)
		{
			file = path;
			values = new Dictionary<string, object>();
			if (path == null || !File.Exists(path)) {
				return;
			}
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				string value = Uri.UnescapeDataString(parts[2]);
				values[Uri.UnescapeDataString(parts[0])] = parts[1] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
					: parts[1] == "float" ? (object)float.Parse(value, CultureInfo.InvariantCulture) : value;
			}
		}

		public static void Save()
		{
			if (file == null) {
				return;
			}
			File.WriteAllLines(file, values.Select(pair => Uri.EscapeDataString(pair.Key) + "\t"
				+ (pair.Value is int ? "int" : pair.Value is float ? "float" : "string") + "\t"
				+ Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
		}

		static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue; }

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		/// <summary>As in Unity, PlayerPrefs are written when the application quits.</summary>
		public static void Quit()
		{
			// Only a flag is set for the engine to read; Unity closes the application.
			Engine.quitRequested = true;
			PlayerPrefs.Save();
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(int buildIndex)
		{
			Engine.SceneName(buildIndex);
			Engine.sceneToLoad = buildIndex;
		}

		public static void LoadScene(string name) { LoadScene(Engine.SceneIndex(name)); }

		public static AsyncOperation LoadSceneAsync(string name)
		{
			LoadScene(name);
			// The load is requested at once, so setting allowSceneActivation to false does not
			// hold it back as it does in Unity.
			return new AsyncOperation();
		}

		public static Scene GetActiveScene() { return new Scene { name = Engine.SceneName(Engine.activeScene), buildIndex = Engine.activeScene }; }
	}
}

namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool allowSceneActivation = true;
	}
}
