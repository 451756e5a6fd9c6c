// Stand-in for the Unity engine (not Unity's code): camera, animator, renderers and UI, which keep
// the values the scripts give them for the host to read; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Component {
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		// A plain projection around the camera's position onto an 800 x 600 screen, looking along z.
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 d = p - transform.position;
			return new Vector3(400 + 520 * d.x / d.z, 300 + 520 * d.y / d.z, d.z);
		}
	}

	public class Animator : Component {
		public float speed = 1;
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }
		public float GetFloat(string name) => values.TryGetValue(name, out float v) ? v : 0;
		public bool GetBool(string name) => GetFloat(name) != 0;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo();
	}

	// With no animator controller here, no state name matches.
	public struct AnimatorStateInfo {
		public bool IsName(string name) => false;
	}

	public class Material {
		public Color color;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class Sprite : Object { }

	public class RectTransform : Component {
		public Vector2 anchoredPosition;
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Image : Component {
		public Sprite sprite;
	}
}
