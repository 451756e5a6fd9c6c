// Stand-in for the Unity engine (not Unity's code): the driver that the host calls to build a
// scene and run its frames, and the time, input and scene loading that the scripts read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> scene = new List<GameObject>();
		// The host's scenes by build index, each a method that makes its objects.
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static int? pendingLoad;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<GameObject> Live() => scene.Where(g => g.activeInHierarchy);

		// Takes an object and its children out of the scene: an asset, such as a prefab, that runs
		// nothing until Instantiate copies it in.
		public static void Asset(GameObject root) {
			scene.Remove(root);
			foreach (Transform child in root.transform.children) { Asset(child.gameObject); }
		}

		// Destroys every scene object and builds the scene registered under index.
		public static void Load(int index) {
			foreach (GameObject g in scene) { g.destroyed = true; }
			scene.Clear();
			Physics.touching.Clear();
			scenes[index]();
		}

		internal static void LoadAtFrameEnd(int index) { pendingLoad = index; }

		// One frame: Start for new scripts, one fixed step and physics (none when fixedStep is false,
		// as at a high frame rate), Update, coroutines, LateUpdate.
		public static void Frame(bool fixedStep = true) {
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) {
				if (b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
			}
			if (fixedStep) {
				Each(b => Call(b, "FixedUpdate"));
				Physics.Step();
			}
			Each(b => Call(b, "Update"));
			Each(b => {
				foreach (var routine in b.routines.ToList()) {
					if (b.gameObject.activeInHierarchy && !routine.MoveNext()) { b.routines.Remove(routine); }
				}
			});
			Each(b => Call(b, "LateUpdate"));
			Input.EndFrame();
			if (pendingLoad is int index) {
				pendingLoad = null;
				Load(index);
			}
		}

		static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		static void Each(Action<MonoBehaviour> act) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.gameObject.activeInHierarchy) { act(b); }
			}
		}

		// Calls a script's message method, private or not, found by name as Unity does.
		internal static void Call(MonoBehaviour b, string name, object arg = null) {
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
	}

	public static class Time {
		public const float deltaTime = 0.02f;
	}

	public static class Input {
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();

		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
		public static bool GetButtonDown(string name) => down.Contains(name);
		public static bool GetButtonUp(string name) => up.Contains(name);

		// The host's side: the keys a player gives. A press or release shows on the next frame only.
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void Press(string name) { down.Add(name); }
		public static void Release(string name) { up.Add(name); }

		internal static void EndFrame() {
			down.Clear();
			up.Clear();
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// As in Unity, the scene is replaced at the end of the frame.
		public static void LoadScene(int index) { Engine.LoadAtFrameEnd(index); }
	}
}
