// The console start: registers the scenes, loads scene 0 and plays the typed commands, one a line,
// until "quit", the end of input or Application.Quit; then saves PlayerPrefs, as at quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static void Main (string[] args) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(0);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") break;
			Commands.Run(line, Console.Out);
		}
		PlayerPrefs.Save();
	}
}
