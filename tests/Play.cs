// Test helper: a fresh start of the game at one scene, driven with the start's own commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {

	// The game's statics as a new process has them, taken before any game code runs.
	static readonly List<(FieldInfo, object)> initial = typeof(GameManager).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null))).ToList();

	/// <summary>A fresh engine and game (statics as at a new start) with an empty PlayerPrefs file of
	/// its own, the scenes registered and scene loaded; then one frame.</summary>
	public static void Start (int scene = 0, bool keepPrefs = false) {
		if (!keepPrefs) Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetTempFileName());
		foreach (var (field, value) in initial) field.SetValue(null, value);
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	/// <summary>Runs the start's commands, one a line; returns what they print.</summary>
	public static string Do (params string[] lines) {
		var output = new StringWriter();
		foreach (string line in lines) Commands.Run(line, output);
		return output.ToString();
	}

	public static GameObject Obj (string name) => Engine.Objects.FirstOrDefault(g => g.name == name);
	public static T Get<T> (string name) => Obj(name).GetComponent<T>();
	public static string Text (string name) => Get<UnityEngine.UI.Text>(name).text;
	public static bool Shown (string name) => Obj(name) != null && Obj(name).activeInHierarchy;

	/// <summary>The screen point over a world point, through the main camera.</summary>
	public static string At (float x, float y) {
		Camera cam = Camera.main;
		Vector3 c = cam.transform.position;
		float aspect = (float)Screen.width / Screen.height;
		float sx = ((x - c.x) / (cam.orthographicSize * aspect) + 1) / 2 * Screen.width;
		float sy = ((y - c.y) / cam.orthographicSize + 1) / 2 * Screen.height;
		return sx.ToString("F0") + " " + sy.ToString("F0");
	}
}
