// The start: starts the house-ad server, registers the game's two scenes, loads the loader scene
// and runs frames as typed lines on standard input say (see README.md). A line takes effect on
// the next frame; only "frames" and "tap" move time on. At the end of input it just stops.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using ControlFreak2;

public static class Program
{
	// Clicks, typing, answers, keys and application events wait here for the next frame.
	static readonly List<Action> pending = new List<Action>();

	public static void Main()
	{
		HouseAdServer.Start();
		Scenes.Register();
		EngineHost.LoadScene(Scenes.LoaderScene);

		string line;
		while (EngineHost.Running && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			int space = line.IndexOf(' ');
			string cmd = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
			try {
				Run(cmd.ToLowerInvariant(), arg);
			} catch (Exception e) {
				Console.WriteLine("error: " + e);
			}
		}
		HouseAdServer.Stop();
	}

	static void Run(string cmd, string arg)
	{
		switch (cmd) {
		case "frames":
			int n;
			if (!int.TryParse(arg, out n) || n < 0) {
				Console.WriteLine("usage: frames N");
				return;
			}
			for (int i = 0; i < n && EngineHost.Running; i++)
				Frame();
			break;
		case "press":
			CF2Input.SetButton(arg, true);
			break;
		case "release":
			CF2Input.SetButton(arg, false);
			break;
		case "tap":
			CF2Input.SetButton(arg, true);
			Frame();
			CF2Input.SetButton(arg, false);
			break;
		case "axis":
			string[] parts = arg.Split(' ');
			float value;
			if (parts.Length < 2 || !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				Console.WriteLine("usage: axis NAME VALUE");
				return;
			}
			CF2Input.SetAxis(string.Join(" ", parts, 0, parts.Length - 1), value);
			break;
		case "key":
			KeyCode key;
			if (!Enum.TryParse(arg, true, out key)) {
				Console.WriteLine("unknown key " + arg);
				return;
			}
			Input.HostKeyDown(key);
			break;
		case "click":
			pending.Add(() => Console.WriteLine(Scenes.Click(arg)));
			break;
		case "type":
			pending.Add(() => Console.WriteLine(Scenes.Type(arg)));
			break;
		case "answer":
			pending.Add(() => Console.WriteLine(Scenes.Answer(arg)));
			break;
		case "pause":
			pending.Add(() => { EngineHost.Focus(false); EngineHost.Pause(true); });
			break;
		case "resume":
			pending.Add(() => { EngineHost.Pause(false); EngineHost.Focus(true); });
			break;
		case "quit":
			RunPending();
			Application.Quit();
			break;
		case "show":
			Console.WriteLine(Scenes.Show());
			break;
		default:
			Console.WriteLine("unknown command: " + cmd);
			break;
		}
	}

	static void Frame()
	{
		RunPending();
		EngineHost.Frame();
	}

	static void RunPending()
	{
		var actions = pending.ToArray();
		pending.Clear();
		foreach (Action a in actions)
			a();
	}
}
