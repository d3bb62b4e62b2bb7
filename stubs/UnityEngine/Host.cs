// Stand-in for the Unity engine: the player loop, driven by the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		public static float Step = 1f / 60;
		internal static List<GameObject> gos = new List<GameObject>();
		internal static List<Component> comps = new List<Component>();
		internal static List<Coroutine> rts = new List<Coroutine>();
		internal static List<(Object o, float t)> kill = new List<(Object, float)>();
		static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo> mc = new Dictionary<(Type, string), MethodInfo>();
		static int frame;

		public static void NewWorld(string saveFolder)
		{
			// The old world ends as a scene unloads: each live component gets OnDestroy.
			foreach (var c in comps.ToArray()) if (c.awoke && !c.dead) Call(c, "OnDestroy");
			foreach (var g in gos) g.dead = true;
			foreach (var c in comps) c.dead = true;
			gos.Clear(); comps.Clear(); rts.Clear(); kill.Clear(); pairs.Clear();
			Input.nk.Clear(); Input.keys.Clear(); Input.nd = Input.nu = Input.down = Input.up = Input.held = false;
			Input.pos = Input.np = Vector3.zero;
			Time.timeScale = 1; Time.t = Time.dt = 0; Random.r = new System.Random(1);
			Directory.CreateDirectory(saveFolder);
			Application.persistentDataPath = Path.GetFullPath(saveFolder);
			PlayerPrefs.Load();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		/// <summary>
		/// Each frame in this stub runs Start, then Update, then coroutines, trigger checks and due
		/// destroys. In Unity, trigger messages come from the physics step before Update.
		/// LateUpdate, FixedUpdate, OnTriggerStay and OnTriggerExit are never sent here.
		/// </summary>
		public static void Frame()
		{
			// Delta time is the fixed Step scaled by timeScale, not a measured frame time as in
			// Unity.
			frame++; Time.dt = Step * Time.timeScale; Time.t += Time.dt;
			Input.Begin();
			var cs = comps.ToArray();
			foreach (var c in cs) if (Runs(c) && !c.started) { c.started = true; Call(c, "Start"); }
			foreach (var c in cs) if (Runs(c) && c.started) Call(c, "Update");
			foreach (var r in rts.ToArray())
			{
				if (r.done) continue;
				if (r.m.dead || !r.m.go.activeInHierarchy) r.done = true;
				else if (r.fr != frame && r.until <= Time.t && (r.wait == null || r.wait.done)) Resume(r);
			}
			rts.RemoveAll(r => r.done);
			var cols = comps.OfType<Collider>().Where(c => c.enabled && !c.dead && c.go.activeInHierarchy).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					// Unlike Unity, no Rigidbody is needed here for a trigger pair to fire.
					if (a.go == b.go || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					if (!pairs.Contains((a, b))) { a.go.Send("OnTriggerEnter", b); b.go.Send("OnTriggerEnter", a); }
				}
			pairs = now;
			var due = kill.Where(k => k.t <= Time.t).ToList();
			kill.RemoveAll(k => k.t <= Time.t);
			foreach (var k in due) Kill(k.o);
			gos.RemoveAll(g => g.dead); comps.RemoveAll(c => c.dead);
			Input.down = Input.up = false; Input.keys.Clear();
		}

		public static void PressKey(KeyCode k) => Input.nk.Add(k);
		public static void MouseDown(Vector2 px) { Input.np = px; Input.nd = true; }
		public static void MouseMove(Vector2 px) => Input.np = px;
		public static void MouseUp(Vector2 px) { Input.np = px; Input.nu = true; }

		// A text's colour is printed when it is not the default white.
		static string Txt(Text t) => t.text.Replace('\n', ' ') + (t.color.Equals(Color.white) ? "" : " " + t.color);

		public static string Screen(Transform uiRoot)
		{
			var s = new StringBuilder(); var seen = new HashSet<Component>();
			if (uiRoot) foreach (var p in uiRoot.ch.ToArray())
				{
					var l = new List<Component>(); Walk(p.go, l, false);
					if (l.Count == 0) continue;
					s.AppendLine("[" + p.name.Replace("(Clone)", "") + "]"); seen.UnionWith(l);
					foreach (var t in l.OfType<Text>()) if (t.enabled && t.text != "") s.AppendLine("  " + Txt(t));
					foreach (var b in l.OfType<Button>()) if (b.enabled) s.AppendLine("  <" + b.name + ">");
				}
			var all = All();
			foreach (var t in all.OfType<Text>()) if (!seen.Contains(t) && t.enabled && t.text != "") s.AppendLine(Txt(t));
			var cam = Camera.main;
			foreach (var r in all.OfType<SpriteRenderer>()) if (r.enabled)
				{
					var v = cam ? cam.WorldToScreenPoint(r.transform.position) : r.transform.position;
					s.AppendLine(r.name + " " + r.color + " (" + Mathf.RoundToInt(v.x) + "," + Mathf.RoundToInt(v.y) + ")");
				}
			return s.ToString();
		}

		internal static List<Component> All() { var l = new List<Component>(); foreach (var g in gos.ToArray()) if (g.tr.p == null) Walk(g, l, false); return l; }
		internal static void Walk(GameObject g, List<Component> l, bool self)
		{
			if (g.dead || !self && !g.act) return;
			l.AddRange(g.cs);
			foreach (var t in g.tr.ch) Walk(t.go, l, false);
		}

		static bool Runs(Component c) => c is Behaviour b && c.awoke && !c.dead && b.enabled && c.go.activeInHierarchy;

		internal static void Wake(GameObject g)
		{
			if (g.dead || !g.activeInHierarchy) return;
			foreach (var c in g.cs.ToArray()) if (!c.awoke && !c.dead && g.activeInHierarchy) { c.awoke = true; Call(c, "Awake"); }
			foreach (var t in g.tr.ch.ToArray()) Wake(t.go);
		}

		internal static bool Call(Component c, string n, object a = null)
		{
			var t = c.GetType();
			if (!mc.TryGetValue((t, n), out var m))
			{
				for (var k = t; m == null && k != typeof(Object); k = k.BaseType)
					m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == n && x.GetParameters().Length <= 1);
				mc[(t, n)] = m;
			}
			if (m == null) return false;
			try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { a }); }
			catch (Exception e) { Err(e); }
			return true;
		}

		internal static void Resume(Coroutine c)
		{
			try { if (!c.e.MoveNext()) { c.done = true; return; } }
			catch (Exception e) { Err(e); c.done = true; return; }
			var y = c.e.Current;
			c.fr = frame; c.until = y is WaitForSeconds w ? Time.t + w.s : 0; c.wait = y as Coroutine;
		}

		internal static void Err(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
			foreach (var l in (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("Reflection") && !l.Contains("InvokeStub") && !l.Contains("UnityEngine.Host")).Take(3))
				Console.WriteLine(l.Trim());
		}

		static void Kill(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				g.tr.p?.ch.Remove(g.tr);
				var l = new List<Component>(); Walk(g, l, true);
				foreach (var c in l) if (c.awoke) Call(c, "OnDestroy");
				foreach (var c in l) c.dead = c.go.dead = true;
			}
			else if (o is Component c) { if (c is Transform) return; c.go.cs.Remove(c); if (c.awoke) Call(c, "OnDestroy"); c.dead = true; }
			else o.dead = true;
		}

		internal static Object Clone(Object o, Transform parent)
		{
			var m = new Dictionary<Object, Object>();
			var g = o as GameObject ?? ((Component)o).go;
			var n = Copy(g, m);
			foreach (var kv in m) if (kv.Key is Component c) CopyFields(c, kv.Value, m);
			n.nm += "(Clone)";
			if (parent) n.tr.SetP(parent);
			Wake(n);
			return m[o];
		}

		static GameObject Copy(GameObject g, Dictionary<Object, Object> m)
		{
			var n = new GameObject(g.nm) { act = g.act };
			m[g] = n; m[g.tr] = n.tr;
			foreach (var c in g.cs) if (!(c is Transform)) { var k = (Component)Activator.CreateInstance(c.GetType(), true); n.Attach(k); m[c] = k; }
			foreach (var t in g.tr.ch) Copy(t.go, m).tr.SetP(n.tr);
			return n;
		}

		static void CopyFields(Component s, Object d, Dictionary<Object, Object> m)
		{
			for (var t = s.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					// A public field holding a plain class is shared by reference with the clone
					// in this stub; Unity copies only [Serializable] classes, and does so by
					// value.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(ft) || ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)
						|| !(t.Assembly == typeof(Host).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					f.SetValue(d, Cv(f.GetValue(s), m));
				}
		}

		static object Cv(object v, Dictionary<Object, Object> m)
		{
			if (v is Object o) return m.TryGetValue(o, out var r) ? r : o;
			if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
			if (v is Array a && a.Rank == 1)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Cv(a.GetValue(i), m), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) n.Add(Cv(x, m));
				return n;
			}
			return v;
		}
	}
}
