// Stand-in for the game engine (UnityEngine), which cannot run here: time, input, cursor and screen
// hold the values that the program running the frames sets; scenes, resources and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	public enum KeyCode { None, Backspace, Return, Space, A, D, S, W }

	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseButtonDown;
		public static Vector2 mouseAxes;
		public static Vector3 mousePosition;

		public static bool anyKey {
			get { return keys.Count > 0 || mouseButtonDown; }
		}

		public static bool GetKey(KeyCode key) {
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		/// <summary>
		/// Only the left button (0) is fed.
		/// </summary>
		public static bool GetMouseButtonDown(int button) {
			return button == 0 && mouseButtonDown;
		}

		public static float GetAxis(string axisName) {
			return axisName == "Mouse X" ? mouseAxes.x : axisName == "Mouse Y" ? mouseAxes.y : 0;
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application {
		/// <summary>
		/// The scene asked for; the program running the frames loads it once the current frame ends.
		/// </summary>
		public static string levelToLoad;

		public static void LoadLevel(string name) {
			levelToLoad = name;
		}
	}

	public static class Resources {
		/// <summary>
		/// The file under Resources/ beside the build whose path without its extension is path.
		/// </summary>
		public static T Load<T>(string path) where T : Object, new() {
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if(!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Length == 0) {
				return null;
			}
			return new T { name = Path.GetFileName(path) };
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine($"{Time.time:0.00} log {message}");
		}
	}
}
