// Stand-in of the Unity engine, not Unity itself: plain 2D physics with no gravity, renderers and the camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float mass = 1f;
		public float drag;
		public bool isKinematic;

		internal bool dynamic { get { return this && !isKinematic && gameObject.activeInHierarchy; } }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;

		// Its own body or the nearest parent's, as a compound collider.
		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body) {
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// This takes the transform's position alone: there is no offset, and size and radius are
		/// not scaled or rotated by the transform as Unity's colliders are.
		/// </summary>
		internal Vector2 center { get { return transform.position; } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public class Collision2D {
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	internal static class Physics2D {
		internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		// Slower than this, a body stops.
		const float k_sleepSpeed = 0.05f;

		/// <summary>
		/// Only enter messages are sent; nothing is sent for a contact that stays or ends, unlike
		/// Unity, which also sends the Stay and Exit messages. Overlapping bodies are not pushed
		/// apart.
		/// </summary>
		internal static void Step(float dt) {
			List<Collider2D> colliders = Engine.Active<Collider2D>().Where(c => c.enabled).ToList();
			foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>()) {
				Move(body, dt);
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ba = a.attachedRigidbody, bb = b.attachedRigidbody;
					if (ba == bb || !Overlap(a, b)) {  // same body, or neither has one
						continue;
					}
					now.Add((a, b));
					if (!contacts.Contains((a, b)) && a.enabled && b.enabled) {
						Enter(a, b, ba, bb);
					}
				}
			}
			contacts.Clear();
			contacts.UnionWith(now);
		}

		/// <summary>
		/// No gravity is applied, unlike Unity, where a dynamic body falls with a gravity scale of
		/// 1 by default.
		/// </summary>
		static void Move(Rigidbody2D body, float dt) {
			if (!body.dynamic || body.velocity == Vector2.zero) {
				return;
			}
			body.transform.position = body.transform.position + (Vector3) (body.velocity * dt);
			body.velocity = body.velocity * (1f / (1f + body.drag * dt));
			if (body.velocity.magnitude < k_sleepSpeed) {
				body.velocity = Vector2.zero;
			}
		}

		static void Enter(Collider2D a, Collider2D b, Rigidbody2D ba, Rigidbody2D bb) {
			if (a.isTrigger || b.isTrigger) {
				Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
				Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
				return;
			}
			Push(a, b, ba, bb);
			Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
			Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
		}

		// An elastic bounce along the line between the centres, shared by the masses; a body that
		// is missing or kinematic does not move.
		static void Push(Collider2D a, Collider2D b, Rigidbody2D ba, Rigidbody2D bb) {
			Vector2 n = b.center - a.center;
			float len = n.magnitude;
			if (len < 1e-6f) {
				return;
			}
			n = n * (1f / len);
			bool da = ba != null && ba.dynamic, db = bb != null && bb.dynamic;
			float ia = da ? 1f / ba.mass : 0f, ib = db ? 1f / bb.mass : 0f;
			Vector2 va = da ? ba.velocity : Vector2.zero, vb = db ? bb.velocity : Vector2.zero;
			float closing = Vector2.Dot(vb - va, n);
			if (closing >= 0f || ia + ib == 0f) {
				return;
			}
			// This is a fully elastic bounce, unlike Unity, whose default material has no
			// bounciness.
			float impulse = -2f * closing / (ia + ib);
			if (da) {
				ba.velocity = va - n * (impulse * ia);
			}
			if (db) {
				bb.velocity = vb + n * (impulse * ib);
			}
		}

		static bool Overlap(Collider2D a, Collider2D b) {
			if (a is CircleCollider2D ca && b is CircleCollider2D cb) {
				return (ca.center - cb.center).magnitude < ca.radius + cb.radius;
			}
			if (a is BoxCollider2D xa && b is BoxCollider2D xb) {
				Vector2 d = xa.center - xb.center;
				return Mathf.Abs(d.x) < (xa.size.x + xb.size.x) / 2f && Mathf.Abs(d.y) < (xa.size.y + xb.size.y) / 2f;
			}
			CircleCollider2D c = a as CircleCollider2D ?? b as CircleCollider2D;
			BoxCollider2D box = a as BoxCollider2D ?? b as BoxCollider2D;
			if (c == null || box == null) {
				return false;
			}
			Vector2 p = box.center, h = box.size * 0.5f;
			Vector2 closest = new Vector2(Mathf.Clamp(c.center.x, p.x - h.x, p.x + h.x), Mathf.Clamp(c.center.y, p.y - h.y, p.y + h.y));
			return (closest - c.center).magnitude < c.radius;
		}
	}

	public class Sprite : Object { }

	public class Renderer : Component {
		public bool enabled = true;
		public bool isVisible { get; private set; }

		// OnBecameInvisible when a visible renderer leaves the camera's view, is disabled or hidden.
		internal static void CheckVisibility() {
			Camera cam = Camera.main;
			foreach (Renderer r in Engine.objects.SelectMany(o => o.components).OfType<Renderer>().ToList()) {
				bool seen = r && r.enabled && r.gameObject.activeInHierarchy && cam != null && cam.Sees(r.transform.position);
				if (r.isVisible && !seen) {
					Engine.SendToObject(r.gameObject, "OnBecameInvisible");
				}
				r.isVisible = seen;
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	// Orthographic, looking at the fixed screen of Screen.width x Screen.height pixels.
	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				GameObject go = Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.CompareTag("MainCamera") && o.GetComponent<Camera>());
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float unit { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w) {
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
		}

		internal bool Sees(Vector3 w) {
			Vector3 s = WorldToScreenPoint(w);
			return s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
		}
	}
}
