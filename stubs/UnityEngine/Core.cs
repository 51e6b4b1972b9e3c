// Stand-in of the Unity engine, not Unity itself: objects with fake null, the hierarchy and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		// A destroyed object equals null and is false, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = !Alive(a), bNull = !Alive(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		static bool Alive(Object o) { return o is not null && !o.destroyed; }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component) target).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			GameObject copy = Engine.Clone(original as GameObject ?? (original as Component).gameObject, null);
			return original is GameObject ? copy as T : copy.GetComponent<T>();
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = (copy as GameObject ?? (copy as Component).gameObject).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		internal Object ShallowCopy() { return (Object) MemberwiseClone(); }
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool m_active = true;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name = "GameObject") {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			m_active = value;
			if (value) {
				Engine.AwakeTree(this);
			}
		}

		public bool CompareTag(string t) { return tag == t; }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c);
			Engine.AwakeTree(this);
			return c;
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		// Hierarchy path, such as "Canvas/Bank Info/Coin Text".
		public string path { get { return transform.parent is null ? name : transform.parent.gameObject.path + "/" + name; } }

		// Active objects only; a path with '/' matches the end of the hierarchy path.
		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && (o.path == name || o.path.EndsWith("/" + name)));
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public class Transform : Component {
		Vector3 m_local;
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Quaternion rotation = Quaternion.identity;
		public Transform parent { get { return m_parent; } }
		public Transform root { get { return m_parent is null ? this : m_parent.root; } }

		// Children keep their offset from the parent, so they move with it.
		public Vector3 position {
			// Here the parent's rotation does not turn the offset, unlike Unity, where a child
			// swings round a rotated parent.
			get { return m_parent is null ? m_local : m_parent.position + m_local; }
			set { m_local = m_parent is null ? value : value - m_parent.position; }
		}

		public void SetParent(Transform p) {
			Vector3 world = position;
			m_parent?.children.Remove(this);
			m_parent = p;
			p?.children.Add(this);
			position = world;
		}

		/// <summary>
		/// Here only direct children are searched, by exact name; Unity also accepts a path such as
		/// "a/b".
		/// </summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
		/// <summary>
		/// The x and y turns are dropped in this stub, unlike Unity, which turns about all three
		/// axes.
		/// </summary>
		public void Rotate(float x, float y, float z) { rotation = Quaternion.Euler(0f, 0f, rotation.eulerAngles.z + z); }
		public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z); }
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int lastFrame;

		// Runs to the next yield; false when the routine has ended or thrown.
		internal bool Step() {
			lastFrame = Engine.frameCount;
			try {
				if (!routine.MoveNext()) {
					Engine.coroutines.Remove(this);
					return false;
				}
			} catch (Exception e) {
				Engine.LogException(e);
				Engine.coroutines.Remove(this);
				return false;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			resumeAt = wait == null ? 0 : Time.m_time + wait.seconds;
			return true;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
