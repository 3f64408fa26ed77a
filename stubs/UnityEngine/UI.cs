// Stand-in for the game engine's UI (UnityEngine.UI), which cannot run here: nothing is drawn.
namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color;

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}
	}

	public class Text : Graphic {
		public string text;
	}

	public class Image : Graphic {
	}
}
