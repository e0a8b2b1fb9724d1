using System;
using System.IO;
using System.Linq;
using DeepThought;
using UnityEngine;

/// <summary>
/// Drives the game through the host's commands, as a player and the web page would, with its saves
/// (PlayerPrefs and the state service's file) in a temp folder and the log kept for the test to read.
/// </summary>
sealed class HostDriver : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "salon-job-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	public Host Host;

	/// <summary>Points the saves at a new temp folder and keeps the log; Start then starts the game.</summary>
	public HostDriver()
	{
		Directory.CreateDirectory(dir);
		PlayerPrefs.FilePath = Path.Combine(dir, "PlayerPrefs.txt");
		LUFAPI.StandIn.Reset();
		LUFAPI.StandIn.StateFile = Path.Combine(dir, "StateService.xml");
		Console.SetOut(log);
	}

	/// <summary>
	/// Starts the game (again): a new host on the same save files, with the framework's and the game's
	/// singletons and the saves read so far forgotten as in a new process (Host resets only the engine stand-in).
	/// </summary>
	public void Start(string player)
	{
		Unit.ForgetSingletons();
		LUFAPI.net.stateservice.StateServer.Forget();
		UnityEngine.Random.seed = 1;
		Host = new Host(player) { Output = log };
	}

	public string Log { get { return log.ToString(); } }

	public void Run(params string[] commands)
	{
		foreach (string command in commands) Host.Run(command);
	}

	public static bool Visible(string screen)
	{
		return ((ScreenSuperclass)FacadeManager.Instance.getItem("facades.screenFacade." + screen)).isVisible;
	}

	/// <summary>The button of that style that the last GUI pass drew visibly, or null.</summary>
	public static GUIRecord Button(string style)
	{
		return GUI.LastPass.LastOrDefault(r => r.Kind.Contains("Button") && r.StyleName == style && r.Alpha > 0
			&& r.Rect.x < Screen.width && r.Rect.xMax > 0 && r.Rect.y < Screen.height && r.Rect.yMax > 0);
	}

	/// <summary>Clicks the middle of the button of that style, then lets the game run a second.</summary>
	public void Click(string style, float wait = 1)
	{
		GUIRecord r = Button(style);
		if (r == null) throw new InvalidOperationException("No button " + style + " in the last GUI pass");
		Run(FormattableString.Invariant($"click {r.Rect.center.x} {r.Rect.center.y}"), FormattableString.Invariant($"wait {wait}"));
	}

	/// <summary>Rubs the mouse back and forth (both axes) until the visible mini-game ends.</summary>
	public void Scrub()
	{
		for (int i = 0; i < 300 && Visible("MiniGameScreen"); i++) Run(i % 2 == 0 ? "move 300 300 0.05" : "move 700 500 0.05");
		Run("wait 1");
	}

	/// <summary>Clicks (or holds) where a scene object (its point that far above its origin) shows through the selected camera.</summary>
	public void ClickWorld(string objectName, float above = 0, string command = "click")
	{
		Vector3 p = GameItem_CameraManager.GetSelectedCamera().WorldToScreenPoint(GameObject.Find(objectName).transform.position + Vector3.up * above);
		Run(FormattableString.Invariant($"{command} {p.x} {Screen.height - p.y}"), "wait 1");
	}

	public void Dispose()
	{
		Engine.Quit();
		Console.SetOut(console);
		LUFAPI.StandIn.Reset();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
