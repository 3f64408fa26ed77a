using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scenes that the scripts look up, feeds them input from a script,
/// runs the frames and prints what the player would see and hear.
/// </summary>
public static class Host {

	const float frameTime = 1 / 60f;

	/// <summary>
	/// One input command: it starts on frame and lasts frames.
	/// </summary>
	class Command {
		public int frame;
		public int frames;
		public string verb;
		public KeyCode key;
		public Vector2 axes;
		public string line;
	}

	// Where RoomCell puts the player in the cell; he starts there.
	static readonly Vector3 cellSpot = new Vector3(-1.4f, 0, -1.2f);

	// Objects that the scripts find by name; a tagged one gets a Renderer and becomes a Fadeable.
	static readonly (string name, string tag, float x, float z)[] layout = {
		("cell_bed", "cell", 1.2f, -0.8f),
		("cell_nightstand", "cell", -1.2f, -3.7f),
		("cell_sink", "cell", -1.4f, 1.3f),
		("cell_toilet", "cell", 0.2f, 1f),
		("cell_bars", "cell", -3.9f, -1.6f),
		("hall_exit", "hall", -14.5f, 0),
		("zone_hallleft", null, -12.5f, 0),
		("hall_extinguisher1", "hall", -7.8f, 0),
		("hall_vase2", "hall", -6.2f, 0),
		("zone_hallexit", null, -4.6f, 0),
		("hall_trueexit", "hall", -3.1f, 0.3f),
		("zone_chamberhall", null, 10, 13.5f),
		("zone_chamberexit", null, 10, 16.5f),
	};

	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> {
		{ "Title", BuildTitle },
		{ "cell", BuildCell },
	};

	static void BuildTitle() {
		new GameObject("Fade").AddComponent<FadeController>();
		new GameObject("Title").AddComponent<TitleController>();
		new GameObject("TitleImage").AddComponent<Image>();
	}

	static void BuildCell() {
		new GameObject("Fade").AddComponent<FadeController>();
		Text prefab = new GameObject("SubtitleText").AddComponent<Text>();
		new GameObject("Subtitles").AddComponent<SubtitleController>().textPrefab = prefab;

		// The body is tilted as SetAngle tilts it; the camera stays upright above it.
		GameObject body = new GameObject("Player");
		body.transform.position = cellSpot;
		body.transform.rotation = Quaternion.Euler(270, 0, 0);
		body.AddComponent<PlayerController>();
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.transform.parent = body.transform;
		camera.transform.position = cellSpot + new Vector3(0, 1.6f, 0);
		Child("camForward", camera.transform, new Vector3(0, 0, 1));
		Child("camRight", camera.transform, new Vector3(1, 0, 0));
		Child("Selector", camera.transform, new Vector3(0, 0, 0.6f));

		GameObject narrative = new GameObject("Narrative");
		narrative.AddComponent<AudioSource>();
		narrative.AddComponent<NarrativeController>();
		new GameObject("Game").AddComponent<GameController>();
		new GameObject("Story").AddComponent<RoomCell>().fadeableMat = new Material();

		foreach(var o in layout) {
			GameObject obj = new GameObject(o.name);
			obj.transform.position = new Vector3(o.x, 0, o.z);
			if(o.tag != null) {
				obj.tag = o.tag;
				obj.AddComponent<Renderer>();
			}
		}
	}

	static void Child(string name, Transform parent, Vector3 localPosition) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent;
		child.transform.localPosition = localPosition;
	}

	public static int Main(string[] args) {
		try {
			Run(args.Length > 0 ? File.OpenText(args[0]) : Console.In);
			return 0;
		}
		catch(Exception e) when(e is FormatException || e is IOException) {
			Console.Error.WriteLine(e.Message);
			return 2;
		}
	}

	/// <summary>
	/// Reads the whole input script, then plays it from the title.
	/// </summary>
	public static void Run(TextReader script) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		List<Command> commands = Read(script, out int endFrame);
		// Each key's frame of release.
		Dictionary<KeyCode, int> released = new Dictionary<KeyCode, int>();
		Time.time = 0;
		Load("Title");
		int next = 0;
		for(int frame = 0; frame < endFrame; frame++) {
			Time.time = frame * frameTime;
			Time.deltaTime = frameTime;
			Input.keysDown.Clear();
			Input.mouseButtonDown = false;
			Input.mouseAxes = new Vector2(0, 0);
			for(; next < commands.Count && commands[next].frame == frame; next++) {
				Apply(commands[next], released);
			}
			Input.keys = new HashSet<KeyCode>(released.Where(k => k.Value > frame).Select(k => k.Key));

			Scene.Update();
			Watch();
			if(Application.levelToLoad != null) {
				Load(Application.levelToLoad);
			}
		}
	}

	static void Apply(Command c, Dictionary<KeyCode, int> released) {
		PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
		Trace("input " + c.line + (player == null ? "" : string.Format(" at ({0:0.00}, {1:0.00}) heading {2:0}",
			player.transform.position.x, player.transform.position.z, player.camera.transform.eulerAngles.y)));
		if(c.verb == "click") {
			Input.mouseButtonDown = true;
		}
		else if(c.verb == "mouse") {
			Input.mouseAxes = c.axes;
		}
		else {
			Input.keysDown.Add(c.key);
			released[c.key] = c.frame + c.frames;
		}
	}

	// What the trace watches in the loaded scene, found once when it loads.
	static FadeController fade;
	static SubtitleController subs;
	static RoomCell story;
	static string subtitle;
	static float screen;
	static HashSet<string> shown;

	static void Load(string name) {
		Application.levelToLoad = null;
		subtitle = null;
		screen = float.NaN;
		shown = new HashSet<string>();
		Trace("scene " + name);
		Scene.Load(scenes[name]);
		fade = UnityEngine.Object.FindObjectOfType<FadeController>();
		subs = UnityEngine.Object.FindObjectOfType<SubtitleController>();
		story = UnityEngine.Object.FindObjectOfType<RoomCell>();
	}

	/// <summary>
	/// Prints what changed on screen this frame: the subtitle, the fade, an object fully shown.
	/// </summary>
	static void Watch() {
		if(subs != null && !string.IsNullOrEmpty(subs.currentText.text) && subs.currentText.text != subtitle) {
			Trace("subtitle " + subs.currentText.text);
		}
		subtitle = subs?.currentText.text;

		float alpha = fade.alpha;
		if((alpha == 1 || alpha == 0) && alpha != screen) {
			Trace(alpha == 1 ? "screen black" : "screen clear");
			screen = alpha;
		}

		foreach(Fadeable f in story?.fadeables.Values ?? Enumerable.Empty<Fadeable>()) {
			bool full = f.GetComponent<Renderer>().material.GetFloat("_Cutoff") == 0;
			if(full && shown.Add(f.name)) {
				Trace("shown " + f.name);
			}
			else if(!full) {
				shown.Remove(f.name);
			}
		}
	}

	static void Trace(string what) {
		Console.WriteLine($"{Time.time:0.00} {what}");
	}

	/// <summary>
	/// A command a line, "TIME COMMAND", in time order; '#' starts a comment. A line that can't be read
	/// stops the run before it starts.
	/// </summary>
	static List<Command> Read(TextReader script, out int endFrame) {
		List<Command> commands = new List<Command>();
		endFrame = 0;
		string line;
		for(int number = 1; (line = script.ReadLine()) != null; number++) {
			string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0) {
				continue;
			}
			Command c = Parse(words);
			if(c == null || c.frame < (commands.LastOrDefault()?.frame ?? 0)) {
				throw new FormatException($"input line {number} can't be read: {line}");
			}
			if(c.verb == "end") {
				endFrame = c.frame;
				break;
			}
			commands.Add(c);
			endFrame = Math.Max(endFrame, c.frame + c.frames);
		}
		return commands;
	}

	static Command Parse(string[] words) {
		Command c = new Command { verb = words.Length > 1 ? words[1] : "", line = string.Join(" ", words.Skip(1)) };
		float seconds = frameTime;
		bool key = words.Length > 2 && Enum.GetNames<KeyCode>().Contains(words[2]) && Enum.TryParse(words[2], out c.key);
		bool ok = float.TryParse(words[0], out float time) && (words.Length - 2, c.verb) switch {
			(0, "click") or (0, "end") => true,
			(1, "press") => key,
			(2, "hold") => key && float.TryParse(words[3], out seconds),
			(2, "mouse") => float.TryParse(words[2], out c.axes.x) && float.TryParse(words[3], out c.axes.y),
			_ => false,
		};
		c.frame = (int)Math.Round(time / frameTime);
		c.frames = (int)Math.Round(seconds / frameTime);
		return ok ? c : null;
	}
}
