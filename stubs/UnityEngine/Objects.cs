// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and the
// hierarchy copy that Instantiate makes, with only the members that the scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal virtual bool Destroyed => false;

		// As in Unity, a destroyed object compares equal to null.
		static bool Dead(Object o) => o is null || o.Destroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();

		// Copies the hierarchy with each component's public fields; references that lead inside
		// it point at the copies.
		public static GameObject Instantiate(GameObject original) {
			var copies = new Dictionary<object, object>();
			GameObject copy = Copy(original, copies);
			foreach (var pair in copies) {
				if (pair.Key is Component source) {
					// Only public fields are copied, and arrays or lists stay shared with the
					// original; Unity also copies private serialized fields and gives the copy its
					// own arrays and lists.
					foreach (var field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
						object value = field.GetValue(source);
						field.SetValue(pair.Value, value != null && copies.TryGetValue(value, out object inside) ? inside : value);
					}
				}
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static GameObject Instantiate(GameObject original, Transform parent) {
			GameObject copy = Instantiate(original);
			copy.transform.parent = parent;
			return copy;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Instantiate(original);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject source, Dictionary<object, object> copies) {
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
			Transform from = source.transform, to = copy.transform;
			copies[source] = copy;
			copies[from] = to;
			foreach (Component c in source.components) {
				copies[c] = copy.AddComponent(c.GetType());
			}
			foreach (Transform child in from.children) {
				Copy(child.gameObject, copies).transform.parent = to;
			}
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		internal override bool Destroyed => destroyed;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only sets the flag; Unity also sends OnEnable or OnDisable to its scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		/// <summary>
		/// No Awake or OnEnable runs here; Unity calls them inside AddComponent on an active
		/// object.
		/// </summary>
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>
		/// The transform is kept out of the component list, so GetComponent&lt;Transform&gt;()
		/// gives null here, where Unity gives the transform.
		/// </summary>
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInParent<T>() {
			T found = GetComponent<T>();
			return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
		}
		public T GetComponentInChildren<T>() {
			if (!activeInHierarchy) { return default; }
			return new[] { GetComponent<T>() }.Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>())).FirstOrDefault(f => f != null);
		}

		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);

		public static GameObject CreatePrimitive(PrimitiveType type) {
			var cube = new GameObject(type.ToString());
			cube.AddComponent<MeshRenderer>();
			cube.AddComponent<BoxCollider>();
			return cube;
		}
	}

	public enum PrimitiveType { Cube }

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal override bool Destroyed => gameObject.destroyed;
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		// Re-parenting keeps the local values; the callers set them afterwards.
		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public void SetParent(Transform p) { parent = p; }

		public Vector3 position {
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent == null ? inParent : parent.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 inParent = parent == null ? p : parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }

		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public class MonoBehaviour : Component {
		internal bool started;
		/// <summary>
		/// Unity runs a coroutine to its first yield inside StartCoroutine; here it waits for a
		/// frame.
		/// </summary>
		internal readonly List<IEnumerator> routines = new List<IEnumerator>();

		// Stepped once a frame by the engine, from the frame after this call.
		public void StartCoroutine(IEnumerator routine) { routines.Add(routine); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored; Unity adds the named component when the script is added.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
