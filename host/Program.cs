// The host: plays Unity's part. It builds scene 0 in code, runs frames and reads commands from
// standard input: press KEY, wait SECONDS, screen, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>Reads the switches, registers scene 0 and loads it.</summary>
	public static void Start(string[] args)
	{
		Scene.Kiosk = Scene.Trailer = Scene.Demo = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--data": Engine.DataPath = Path.GetFullPath(args[++i]); break;
				case "--kiosk": Scene.Kiosk = true; break;
				case "--trailer": Scene.Trailer = true; break;
				case "--demo": Scene.Demo = true; break;
				default: throw new ArgumentException("unknown argument: " + args[i]);
			}
		}
		Engine.Reset();
		Engine.RegisterScene(0, Scene.Build);
		Engine.LoadScene(0);
	}

	/// <summary>Runs one command line; false once the game has quit.</summary>
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) { return true; }
		switch (words[0])
		{
			case "press":
				Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1].Trim(), true));
				Engine.Step();
				break;
			case "wait":
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "screen":
				Console.Out.WriteLine("--- screen ---");
				foreach (string text in ScreenTexts()) { Console.Out.WriteLine(text); }
				Console.Out.WriteLine("--------------");
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.Out.WriteLine("unknown command: " + words[0]);
				break;
		}
		return !Engine.QuitRequested;
	}

	/// <summary>The texts now visible, each with its colour: active, not transparent, nor under a transparent CanvasGroup; and the visible sliders' values.</summary>
	public static List<string> ScreenTexts()
	{
		List<string> lines = new List<string>();
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			foreach (Graphic g in go.GetComponents<Graphic>())
			{
				string text = g is Text t ? t.text : g is TMP_Text tmp ? tmp.text : null;
				if (string.IsNullOrWhiteSpace(text) || !g.enabled || g.color.a <= 0.01f || Hidden(go.transform)) { continue; }
				lines.Add(text.Replace("\n", " ").Trim() + "  " + Hex(g.color));
			}
			// A slider shows no text: its row's name and value, e.g. "sfxVolume slider 0.70".
			Slider s = go.GetComponent<Slider>();
			if (s != null && s.enabled && !Hidden(go.transform))
			{
				lines.Add(go.transform.parent.gameObject.name + " slider " + s.value.ToString("0.00", CultureInfo.InvariantCulture));
			}
		}
		return lines;
	}

	private static bool Hidden(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t.gameObject.GetComponents<CanvasGroup>().Any(c => c.alpha <= 0.01f)) { return true; }
		}
		return false;
	}

	private static string Hex(Color c)
	{
		Func<float, int> b = v => (int)Math.Round(Mathf.Clamp(v, 0f, 1f) * 255f);
		return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", b(c.r), b(c.g), b(c.b), b(c.a));
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start(args);
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			if (!Host.Execute(line)) { return 0; }
		}
		Application.Quit();
		return 0;
	}
}
