// Stand-in for the Unity engine (not Unity's code): plain physics. Bodies fall and move by their
// velocity, are pushed out of solid boxes, and the scripts hear when two colliders start touching.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		// A force over one fixed step, on a mass of 1.
		public void AddForce(Vector3 force) { velocity += force * Time.deltaTime; }
	}

	public abstract class Collider : Component {
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		internal abstract (Vector3 min, Vector3 max) Bounds();
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The world box around the turned and scaled corners.
		internal override (Vector3 min, Vector3 max) Bounds() {
			var corners = new List<Vector3>();
			for (int i = 0; i < 8; i++) {
				Vector3 half = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				corners.Add(transform.TransformPoint(center + Vector3.Scale(size, half)));
			}
			return (new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z)),
				new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z)));
		}
	}

	public class Collision {
		public readonly GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Collision(Collider other) { gameObject = other.gameObject; }
	}

	public struct LayerMask {
		public int value;
		static readonly List<string> names = new List<string> { "Default" };

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };

		// The project's layers, numbered as they are first named.
		public static int NameToLayer(string name) {
			// A name not yet seen is added and numbered; Unity returns -1 for a layer the project
			// lacks, and its GetMask leaves such names out.
			if (!names.Contains(name)) { names.Add(name); }
			return names.IndexOf(name);
		}
		public static int GetMask(params string[] layers) => layers.Sum(l => 1 << NameToLayer(l));
	}

	public static class Physics {
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().ToList();

		public static Collider[] OverlapSphere(Vector3 point, float radius, int layerMask) {
			return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Distance(c.Bounds(), point) <= radius).ToArray();
		}

		static float Distance((Vector3 min, Vector3 max) b, Vector3 p) {
			Vector3 nearest = new Vector3(Math.Clamp(p.x, b.min.x, b.max.x), Math.Clamp(p.y, b.min.y, b.max.y), Math.Clamp(p.z, b.min.z, b.max.z));
			return Vector3.Distance(nearest, p);
		}

		static float[] Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) => new[] {
			Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x),
			Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y),
			Math.Min(a.max.z, b.max.z) - Math.Max(a.min.z, b.min.z) };

		internal static void Step() {
			List<Collider> colliders = Colliders();
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic)) {
				if (body.useGravity) { body.velocity += gravity * Time.deltaTime; }
				body.transform.position += body.velocity * Time.deltaTime;
				PushOut(body, colliders);
			}

			// Colliders that start touching, where one of them has a body, tell the scripts on both sides.
			var now = new HashSet<(Collider, Collider)>();
			var boxes = colliders.Select(c => c.Bounds()).ToList();
			var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					if (bodies[i] != bodies[j] && Overlap(boxes[i], boxes[j]).Min() >= -0.01f) { now.Add((colliders[i], colliders[j])); }
				}
			}
			// Only Enter messages are sent; Unity also sends Stay and Exit ones.
			foreach (var (a, b) in now.Except(touching).ToList()) {
				Tell(a, b);
				Tell(b, a);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		// Moves a body out of the solid colliders (no body, or a kinematic one) along the shortest way.
		static void PushOut(Rigidbody body, List<Collider> colliders) {
			foreach (Collider own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body)) {
				foreach (Collider solid in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body && (c.attachedRigidbody == null || c.attachedRigidbody.isKinematic))) {
					var a = own.Bounds();
					var b = solid.Bounds();
					float[] depth = Overlap(a, b);
					if (depth.Min() <= 0) { continue; }
					int axis = Array.IndexOf(depth, depth.Min());
					float[] from = { a.min.x + a.max.x - b.min.x - b.max.x, a.min.y + a.max.y - b.min.y - b.max.y, a.min.z + a.max.z - b.min.z - b.max.z };
					float[] v = { body.velocity.x, body.velocity.y, body.velocity.z };
					float sign = from[axis] < 0 ? -1 : 1;
					float[] move = new float[3];
					move[axis] = sign * depth[axis];
					if (v[axis] * sign < 0) { v[axis] = 0; }
					body.transform.position += new Vector3(move[0], move[1], move[2]);
					body.velocity = new Vector3(v[0], v[1], v[2]);
				}
			}
		}

		static void Tell(Collider self, Collider other) {
			bool trigger = self.isTrigger || other.isTrigger;
			Rigidbody body = self.attachedRigidbody;
			foreach (GameObject target in new[] { self.gameObject, body?.gameObject }.Where(g => g != null).Distinct()) {
				foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) {
					if (b.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy) {
						Engine.Call(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? other : new Collision(other));
					}
				}
			}
		}
	}
}
