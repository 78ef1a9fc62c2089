// The console start's commands, one typed line each: frames to wait, the pointer, UI presses and
// slides, keys and axes, and two readouts (show: the screen; inspect: one object's components).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands {
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;
	const BindingFlags Declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

	/// <summary>Runs one command line; what it prints goes to output (the game's own log lines go to the console).</summary>
	public static void Run (string line, TextWriter output) {
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(w[0].Length).Trim();
		// hold and slide: the name is everything before the last word, the number
		string name = rest.Contains(' ') ? rest.Substring(0, rest.LastIndexOf(' ')).Trim() : rest;
		try {
			switch (w[0]) {
				case "wait": Frames(Int(w[1])); break;
				case "tap": Point(w); Input.SetButton("Fire1", true); Frames(1); Input.SetButton("Fire1", false); Frames(1); break;
				case "press": case "release": Point(w); Input.SetButton("Fire1", w[0] == "press"); Frames(1); break;
				case "click": Press(output, rest, 1); break;
				case "hold": Press(output, name, Int(w[w.Length - 1])); break;
				case "slide": Slide(output, name, Num(w[w.Length - 1])); break;
				case "key":
					string key = rest == "Escape" ? "Cancel" : rest;
					Input.SetButton(key, true); Frames(1); Input.SetButton(key, false); Frames(1);
					break;
				case "axis": Input.SetAxis(w[1], Num(w[2])); break;
				case "show": Show(output); break;
				case "inspect": Inspect(output, rest); break;
				default: output.WriteLine("unknown command: " + line); break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException) {
			output.WriteLine("bad arguments: " + line);
		} catch (Exception e) {
			output.WriteLine("error: " + e.GetType().Name + ": " + e.Message + " in: " + line);
		}
	}

	static int Int (string s) => int.Parse(s, inv);
	static float Num (string s) => float.Parse(s, inv);
	static string F (float f) => f.ToString("F2", inv);

	/// <summary>Runs n frames, none once the game has asked to quit.</summary>
	static void Frames (int n) {
		for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Frame();
	}

	static void Point (string[] w) {
		Input.mousePosition = new Vector3(Num(w[1]), Num(w[2]), 0);
	}

	/// <summary>A name, or a path of names such as "Level2/Button" for a child whose name repeats.</summary>
	static bool Named (GameObject g, string path) {
		string[] parts = path.Split('/');
		Transform t = g.transform;
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.gameObject.name != parts[i]) return false;
		return true;
	}

	static GameObject FindUI (string name) =>
		Engine.Objects.FirstOrDefault(g => Named(g, name) && g.activeInHierarchy && g.transform is RectTransform);

	static void Safe (Action a, string what) {
		try { a(); } catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + " in " + what); }
	}

	static IEnumerable<T> Handlers<T> (GameObject go) =>
		go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled);

	/// <summary>The pointer presses the UI object for n frames, then lets go: up handlers, then the Button's onClick.
	/// The pointer stays over the object through the frame it lets go (taps on UI are not taps on the world).</summary>
	static void Press (TextWriter output, string name, int frames) {
		GameObject go = FindUI(name);
		if (go == null) { output.WriteLine("no active UI object " + name); return; }
		var data = new PointerEventData { position = Input.mousePosition };
		EventSystem.current.pointerOver = go;
		Input.SetButton("Fire1", true);
		foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go)) Safe(() => h.OnPointerDown(data), h.GetType().Name + ".OnPointerDown");
		Frames(Math.Max(1, frames));
		Input.SetButton("Fire1", false);
		foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go)) Safe(() => h.OnPointerUp(data), h.GetType().Name + ".OnPointerUp");
		Button button = go.GetComponent<Button>();
		if (button != null && button.interactable && button.enabled && go.activeInHierarchy)
			Safe(button.onClick.Invoke, go.name + " onClick");
		Frames(1);
		EventSystem.current.pointerOver = null;
	}

	static void Slide (TextWriter output, string name, float value) {
		GameObject go = FindUI(name);
		Slider slider = go == null ? null : go.GetComponent<Slider>();
		if (slider == null) { output.WriteLine("no active slider " + name); return; }
		Safe(() => slider.value = value, name + " onValueChanged");
		Frames(1);
	}

	static string Quote (string s) => "\"" + s.Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
	static string Tint (Graphic g) => g.color == Color.white ? "" : " (" + g.color + ")";

	/// <summary>The scene index, each active UI element with what it shows, each active world object drawn or moved.</summary>
	static void Show (TextWriter output) {
		output.WriteLine("scene " + Engine.sceneIndex);
		List<GameObject> live = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
		foreach (GameObject go in live.Where(g => g.transform is RectTransform)) {
			var parts = new List<string>();
			foreach (Component c in go.GetComponents<Component>()) {
				if (c is Graphic g && !g.enabled) continue;
				if (c is Text t) parts.Add("text " + Quote(t.text) + Tint(t));
				else if (c is TMPro.TextMeshProUGUI tmp) parts.Add("text " + Quote(tmp.text) + Tint(tmp));
				else if (c is Image image) {
					string shown = (image.fillAmount < 1 ? " fill " + F(image.fillAmount) : "")
						+ (image.sprite != null ? " sprite " + image.sprite.name : "");
					parts.Add((shown.Length > 0 ? shown.Substring(1) : "image") + Tint(image));
				}
				else if (c is Slider slider) parts.Add("value " + F(slider.value));
				else if (c is Button button) parts.Add(button.interactable && button.enabled ? "button" : "button (locked)");
			}
			// A repeated name is shown with its parents, as far as it takes to tell it apart.
			string path = go.name;
			for (Transform t = go.transform.parent; t != null && live.Count(g => Named(g, path)) > 1; t = t.parent)
				path = t.name + "/" + path;
			if (parts.Count > 0) output.WriteLine("ui " + path + " " + string.Join(" ", parts));
		}
		foreach (GameObject go in live.Where(g => !(g.transform is RectTransform))) {
			Rigidbody2D body = go.GetComponent<Rigidbody2D>();
			Camera cam = go.GetComponent<Camera>();
			if (body == null && cam == null && !go.GetComponents<Renderer>().Any(r => r.enabled)) continue;
			string s = "obj " + go.name + " at " + (Vector2)go.transform.position;
			if (body != null && body.velocity.magnitude > 0.001f) s += " velocity " + body.velocity;
			if (cam != null && cam.enabled) s += " camera size " + F(cam.orthographicSize);
			output.WriteLine(s);
		}
	}

	/// <summary>Each component of the object with its public fields and properties, from its own class
	/// down to (not including) Component, Behaviour and MonoBehaviour.</summary>
	static void Inspect (TextWriter output, string name) {
		GameObject go = Engine.Objects.FirstOrDefault(g => Named(g, name) && g.activeInHierarchy)
			?? Engine.Objects.FirstOrDefault(g => Named(g, name));
		if (go == null) { output.WriteLine("no object " + name); return; }
		output.WriteLine("object " + go.name + (go.activeInHierarchy ? "" : " (inactive)"));
		foreach (Component c in go.GetComponents<Component>()) {
			bool off = c is Behaviour b && !b.enabled || c is Renderer r && !r.enabled;
			output.WriteLine(c.GetType().Name + (off ? " (disabled)" : ""));
			var seen = new HashSet<string>();
			for (Type t = c.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Declared))
					if (seen.Add(f.Name)) output.WriteLine("  " + f.Name + " = " + Format(f.GetValue(c), 0));
				foreach (PropertyInfo p in t.GetProperties(Declared)) {
					if (p.GetGetMethod() == null || p.GetIndexParameters().Length > 0 || seen.Contains(p.Name)) continue;
					string value;
					try { value = Format(p.GetValue(c), 0); } catch (Exception) { continue; }
					seen.Add(p.Name);
					output.WriteLine("  " + p.Name + " = " + value);
				}
			}
		}
	}

	/// <summary>A value on one line: engine objects by name, lists as [a, b], plain data classes as {field = value}.</summary>
	static string Format (object v, int depth) {
		if (v == null || v is Object o && o == null) return "null";
		if (v is Object u) return u.name;
		if (v is string s) return Quote(s);
		if (v is float f) return f.ToString("0.00##", inv);
		if (v is double d) return d.ToString("0.00##", inv);
		if (v is bool b) return b ? "true" : "false";
		if (v is IList list)
			return "[" + string.Join(", ", list.Cast<object>().Take(100).Select(e => Format(e, depth + 1))) + (list.Count > 100 ? ", ..." : "") + "]";
		Type t = v.GetType();
		FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
		Type own = t.GetMethod("ToString", Type.EmptyTypes).DeclaringType;
		if (depth < 2 && fields.Length > 0 && !t.IsPrimitive && !t.IsEnum && (own == typeof(object) || own == typeof(ValueType)))
			return "{" + string.Join(", ", fields.Select(x => x.Name + " = " + Format(x.GetValue(v), depth + 1))) + "}";
		return v is IFormattable fm ? fm.ToString(null, inv) : v.ToString();
	}
}
