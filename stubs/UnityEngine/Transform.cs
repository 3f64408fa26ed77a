// Stand-in for the game engine (UnityEngine), which cannot run here: a transform in the world, and a
// child that follows its parent.
namespace UnityEngine {

	public class Transform : Component {
		Transform _parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>
		/// Setting it keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				_parent = value;
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
		}

		/// <summary>
		/// Turns about its own axes.
		/// </summary>
		public void Rotate(float x, float y, float z) {
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}

		/// <summary>
		/// Moves the world position by the vector as given.
		/// </summary>
		public void Translate(Vector3 translation) {
			position = position + translation;
		}

		public void Translate(float x, float y, float z) {
			Translate(new Vector3(x, y, z));
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
