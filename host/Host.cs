using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It picks the player, builds the scene's blank placeholders, starts the
/// kickstart object and then runs frames, one typed command at a time.
/// </summary>
public class Host
{
	public const float FRAME_TIME = 1f / 30f;

	public TextWriter Output = Console.Out;

	/// <summary>"web": the web player, online through the web API stand-in; "phone": standalone, saves in PlayerPrefs.</summary>
	public Host(string player)
	{
		Engine.Reset();
		Application.isEditor = false;
		Application.isWebPlayer = player == "web";
		Application.platform = player == "web" ? RuntimePlatform.WindowsWebPlayer : RuntimePlatform.IPhonePlayer;
		Scene.Build();
		Frame();
	}

	public void Frame()
	{
		Engine.Frame(FRAME_TIME);
	}

	public void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += FRAME_TIME)
		{
			Frame();
		}
	}

	/// <summary>Runs one command; false when it was quit.</summary>
	public bool Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		switch (words[0])
		{
			case "move":
				MoveMouse(Number(words, 1), Number(words, 2), words.Length > 3 ? Number(words, 3) : 0);
				break;
			case "click":
				MoveMouse(Number(words, 1), Number(words, 2), 0);
				GUI.QueueClick(new Vector2(Number(words, 1), Number(words, 2)));
				Input.SetMouseButton(0, true);
				Frame();
				Input.SetMouseButton(0, false);
				Frame();
				break;
			case "hold":
				MoveMouse(Number(words, 1), Number(words, 2), 0);
				Input.SetMouseButton(0, true);
				Frame();
				break;
			case "release":
				Input.SetMouseButton(0, false);
				Frame();
				break;
			case "key":
				Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				Frame();
				break;
			case "wait":
				Wait(Number(words, 1));
				break;
			case "gui":
				PrintGui();
				break;
			case "send":
				GameObject target = GameObject.Find(words[1]);
				if (words.Length > 3)
				{
					target.SendMessage(words[2], int.Parse(words[3], CultureInfo.InvariantCulture));
				}
				else
				{
					target.SendMessage(words[2]);
				}
				Frame();
				break;
			case "signin":
				LUFAPI.StandIn.SignIn(words.Length > 1 ? words[1] : "player");
				break;
			case "quit":
				Engine.Quit();
				return false;
			default:
				Output.WriteLine("Unknown command: " + line);
				break;
		}
		return true;
	}

	/// <summary>Moves the mouse to a screen point (pixels, y down, as the GUI counts), over some seconds of frames.</summary>
	private void MoveMouse(float x, float y, float seconds)
	{
		Vector3 from = Input.mousePosition;
		Vector3 to = new Vector3(x, Screen.height - y, 0);
		int frames = Mathf.Max(1, Mathf.FloorToInt(seconds / FRAME_TIME));
		for (int i = 1; i <= frames; i++)
		{
			Input.SetMousePosition(Vector3.Lerp(from, to, (float)i / frames));
			if (seconds > 0)
			{
				Frame();
			}
		}
	}

	public void PrintGui()
	{
		Output.WriteLine("GUI pass (" + GUI.LastPass.Count + "):");
		foreach (GUIRecord r in GUI.LastPass.Where(r => r.Alpha > 0 && r.Rect.xMax > 0 && r.Rect.yMax > 0 && r.Rect.x < Screen.width && r.Rect.y < Screen.height))
		{
			Output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} [{1:0},{2:0} {3:0}x{4:0}] \"{5}\" {6} a={7:0.##}",
				r.Kind, r.Rect.x, r.Rect.y, r.Rect.width, r.Rect.height, r.Text, r.StyleName, r.Alpha));
		}
	}

	private static float Number(string[] words, int index)
	{
		return float.Parse(words[index], CultureInfo.InvariantCulture);
	}

	public static int Main(string[] args)
	{
		string player = args.Contains("--phone") ? "phone" : "web";
		// --user NAME: the web page has NAME signed in before the game starts.
		int user = Array.IndexOf(args, "--user");
		if (user >= 0)
		{
			LUFAPI.StandIn.SignIn(args[user + 1]);
		}
		string script = args.Where((a, i) => !a.StartsWith("--") && (user < 0 || i != user + 1)).FirstOrDefault();
		TextReader input = script == null ? Console.In : new StreamReader(script);
		Host host = new Host(player);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!host.Run(line))
			{
				return 0;
			}
		}
		Engine.Quit();
		return 0;
	}
}
