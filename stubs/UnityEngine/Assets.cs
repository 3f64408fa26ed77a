// Stand-in for the game engine (UnityEngine), which cannot run here: assets and the components that
// draw or play them. Nothing is drawn; the speakers print the clip that they play.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Texture : Object {
	}

	public class Font : Object {
	}

	public class AudioClip : Object {
	}

	public class Material : Object {
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value) {
			floats[name] = value;
		}

		public float GetFloat(string name) {
			return floats.TryGetValue(name, out float value) ? value : 0;
		}

		protected override Object Clone() {
			Material copy = (Material)base.Clone();
			copy.floats = new Dictionary<string, float>(floats);
			return copy;
		}
	}

	public class Renderer : Component {
		public Material material;
	}

	public class Camera : Behaviour {
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color;
	}

	public class AudioSource : Behaviour {
		public void Stop() {
		}

		public void PlayOneShot(AudioClip clip) {
			Console.WriteLine($"{Time.time:0.00} sound {(clip == null ? "(no clip)" : clip.name)}");
		}
	}
}
