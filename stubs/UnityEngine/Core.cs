// Stand-in for the Unity engine: objects, components, transforms, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Example")]
namespace UnityEngine
{
	public class Object
	{
		internal string nm; internal bool dead;
		public string name
		{
			get => this is Component c && c.go != null ? c.go.nm : nm;
			set { if (this is Component c && c.go != null) c.go.nm = value; else nm = value; }
		}
		static bool Alive(Object o) => (object)o != null && !o.dead;
		public static bool operator ==(Object a, Object b) => (object)a == null ? !Alive(b) : (object)b == null ? !Alive(a) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";
		public static void Destroy(Object obj, float t = 0) { if (obj) Host.kill.Add((obj, Time.time + t)); }
		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject || original is Component)) { var o = (T)original.MemberwiseClone(); o.nm += "(Clone)"; return o; }
			return (T)Host.Clone(original, parent);
		}
	}

	public sealed class GameObject : Object
	{
		internal bool act = true; internal List<Component> cs = new List<Component>(); internal RectTransform tr;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { nm = name; Host.gos.Add(this); Attach(tr = new RectTransform()); }
		public Transform transform => tr;
		public bool activeSelf => act;
		public bool activeInHierarchy => act && (tr.p == null || tr.p.go.activeInHierarchy);
		/// <summary>
		/// Activation in this stub sends only Awake; Unity also sends OnEnable and OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			if (act == value) return;
			act = value;
			if (value) Host.Wake(this);
			else foreach (var c in Host.rts) if (c.m.dead || !c.m.go.activeInHierarchy) c.done = true;
		}
		internal void Attach(Component c) { c.go = this; cs.Add(c); Host.comps.Add(c); }
		public T AddComponent<T>() where T : Component { var c = (T)Activator.CreateInstance(typeof(T), true); Attach(c); Host.Wake(this); return c; }
		public T GetComponent<T>() { foreach (var c in cs) if (c is T t) return t; return default; }
		public T[] GetComponentsInChildren<T>() { var l = new List<Component>(); Host.Walk(this, l, true); return l.OfType<T>().ToArray(); }
		internal bool Send(string m, object a) { bool r = false; foreach (var c in cs.ToArray()) r |= Host.Call(c, m, a); return r; }
	}

	public class Component : Object
	{
		internal GameObject go; internal bool awoke, started;
		public GameObject gameObject => go;
		public Transform transform => go.tr;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public void SendMessage(string methodName, object value = null) { if (!go.Send(methodName, value)) Debug.Log("SendMessage " + methodName + " has no receiver!"); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled in this stub sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy) { Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { m = this, e = routine };
			Host.rts.Add(c); Host.Resume(c); return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Host.rts) if (c.m == this && c.e == routine) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (var c in Host.rts) if (c.m == this) c.done = true; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
	public sealed class Coroutine : YieldInstruction { internal MonoBehaviour m; internal IEnumerator e; internal bool done; internal float until; internal int fr; internal Coroutine wait; }

	public class Transform : Component
	{
		[NonSerialized] internal Transform p; [NonSerialized] internal List<Transform> ch = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 position
		{
			// This stub adds only the parent's position; Unity also applies the parent's rotation
			// and scale.
			get => p == null ? localPosition : p.position + localPosition;
			set => localPosition = p == null ? value : value - p.position;
		}
		public Transform parent { get => p; set => SetParent(value); }
		/// <summary>
		/// Unity's SetParent keeps the world position by default by adjusting localPosition; this
		/// stub keeps localPosition instead.
		/// </summary>
		public void SetParent(Transform parent) { SetP(parent); Host.Wake(go); }
		internal void SetP(Transform n) { p?.ch.Remove(this); p = n; n?.ch.Add(this); }
		public int childCount => ch.Count;
		public Transform GetChild(int index) => ch[index];
		/// <summary>
		/// A root object gives 0 in this stub; Unity gives its index among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() => p == null ? 0 : p.ch.IndexOf(this);
		public void SetAsLastSibling() { if (p != null) { p.ch.Remove(this); p.ch.Add(this); } }
		public Transform Find(string n)
		{
			var t = this;
			foreach (var s in n.Split('/')) if ((t = t.ch.Find(c => c.name == s)) == null) return null;
			return t;
		}
	}

	public sealed class RectTransform : Transform { public Vector2 sizeDelta { get; set; } }
	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeField : Attribute { }
}
namespace UnityEngine.SceneManagement { public static class SceneManager { } }
