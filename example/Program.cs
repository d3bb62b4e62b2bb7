/*
 * Drives the program from text commands read from standard input. Main builds the scene from the
 * save folder given as the first argument (default "./save"), calls Host.Frames with 2, then
 * passes each input line to Run until input ends. Run sends whatever is printed while Do works
 * into a buffer, then writes it to the real console and returns it. Do takes the first word as the
 * command and acts on the objects from Host.All by button name or by type and method name, or
 * calls Host's mouse and key methods. Most commands end with one more Host.Frame call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		Scene.Build(args.Length > 0 ? args[0] : "./save");
		Host.Frames(2);
		string l;
		while ((l = Console.ReadLine()) != null) Run(l);
	}

	// Runs one typed command (and the frames after it); returns what was printed meanwhile.
	public static string Run(string line)
	{
		// The console is swapped for a string writer so anything Do prints lands in w. The finally
		// block puts the original writer back even if an exception escapes.
		var o = Console.Out; var w = new StringWriter();
		Console.SetOut(w);
		// Empty entries are dropped, so "click   Ok" gives ["click", "Ok"] and a blank line gives
		// an empty array, which Do ignores.
		try { Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
		catch (Exception e) { Host.Err(e); }
		finally { Console.SetOut(o); }
		o.Write(w);
		return w.ToString();
	}

	/// <summary>
	/// Parses the two numbers at a[i] and a[i + 1] with the invariant culture, so "1.5 2" reads the
	/// same on any locale. A missing or non-numeric argument throws, and Run catches it.
	/// </summary>
	static Vector2 P(string[] a, int i) => new Vector2(float.Parse(a[i], CultureInfo.InvariantCulture), float.Parse(a[i + 1], CultureInfo.InvariantCulture));

	/// <summary>
	/// Reports an error from the invoked code through Host.Err without leaving Do, so the trailing
	/// Host.Frame call still runs.
	/// </summary>
	static void Try(Action x) { try { x(); } catch (Exception e) { Host.Err(e); } }

	static void Do(string[] a)
	{
		if (a.Length == 0) return;
		switch (a[0])
		{
			case "frames": Host.Frames(int.Parse(a[1])); return;
			case "show": Console.Write(Host.Screen(Scene.UiRoot)); return;
			case "click":
				// Only buttons whose component is enabled are considered, and the last match in
				// Host.All order wins. A match that is not interactable is reported instead of
				// clicked.
				var b = Host.All().OfType<Button>().LastOrDefault(x => x.name == a[1] && x.enabled);
				if (b == null) Console.WriteLine("no button " + a[1]);
				else if (!b.interactable) Console.WriteLine("button " + a[1] + " not interactable");
				else Try(() => b.onClick.Invoke());
				break;
			case "call":
				var n = a[1].Split('.');
				// a[1] has the form TypeName.Method, and the type part is matched against the
				// simple type name. Without a dot, n[1] throws and Run catches it.
				var c = Host.All().LastOrDefault(x => x.GetType().Name == n[0]);
				var m = c?.GetType().GetMethod(n[1]);
				if (m == null) { Console.WriteLine("no " + a[1]); break; }
				// Only the first parameter's type is used. With no parameters no argument is
				// passed; a bool parameter parses a[2] as a bool, and any other type parses it as
				// an int. So "call Foo.Bar true" passes true, and "call Foo.Baz 3" passes 3.
				var t = m.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
				Try(() => m.Invoke(c, t == null ? null : new[] { t == typeof(bool) ? (object)bool.Parse(a[2]) : int.Parse(a[2]) }));
				break;
			case "tap":
				// Press and release at one point, with a frame between them, so the down and the
				// up fall on different frames.
				Host.MouseDown(P(a, 1)); Host.Frame(); Host.MouseUp(P(a, 1));
				break;
			case "drag":
				Vector2 p1 = P(a, 1), p2 = P(a, 3);
				Host.MouseDown(p1); Host.Frame();
				// Moves in ten equal steps with a frame after each. From (0,0) to (100,0) the
				// pointer goes to 10, 20, … 100, so the release happens at p2.
				for (int i = 1; i <= 10; i++) { Host.MouseMove(p1 + (p2 - p1) * (i / 10f)); Host.Frame(); }
				Host.MouseUp(p2);
				break;
			// Key names are parsed without regard to case, so "space" and "Space" both give
			// KeyCode.Space.
			case "key": Host.PressKey(Enum.Parse<KeyCode>(a[1], true)); break;
			// Unknown commands return before the trailing frame, as frames and show do.
			default: Console.WriteLine("unknown command " + a[0]); return;
		}
		// Every other command advances one more frame, so what that frame prints is part of Run's
		// result.
		Host.Frame();
	}
}
