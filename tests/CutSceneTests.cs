/*
 * Drives the cut-scene facade through a small data tree. Start loads four scenes (intro with
 * canExit, skippy with canSkip, once with playOnce, loop with doLoop), passes the clip event names
 * to Unit.Events, initialises the facade manager and returns the facade. Run then advances it in
 * half-second frames, and each test checks the events collected in EventLog.Names.
 */
using DeepThought;
using UnityEngine;
using Xunit;

public class CutSceneTests
{
	/// <summary>
	/// Invariant formatting keeps a time such as 0.5 written as "0.5" in any culture. The clip's
	/// event is "Cut." plus its name, and extra is inserted before the closing tag.
	/// </summary>
	static string Clip(string name, float time, string extra = "")
	{
		return "<" + name + " type=\"Clip\"><time>" + time.ToString(System.Globalization.CultureInfo.InvariantCulture) +
			"</time><event>Cut." + name + "</event>" + extra + "</" + name + ">";
	}

	/// <summary>
	/// Clips a, b and c start at 0, 1 and 2 seconds, and only b is mandatory, which the skip test
	/// relies on.
	/// </summary>
	static readonly string Sequence = Clip("a", 0) + Clip("b", 1, "<mandatory>true</mandatory>") + Clip("c", 2);

	static CutSceneFacade Start()
	{
		Unit.Reset("<data><facades><cutSceneFacade type=\"CutSceneFacade\">" +
			"<intro type=\"CutScene\"><canExit>true</canExit><sequence>" + Sequence + "</sequence>" +
			"<onExit>" + Clip("exit", 0) + "</onExit></intro>" +
			"<skippy type=\"CutScene\"><canSkip>true</canSkip><sequence>" + Sequence + "</sequence>" +
			"<onSkip>" + Clip("skip", 0) + "</onSkip></skippy>" +
			"<once type=\"CutScene\"><playOnce>true</playOnce><sequence>" + Clip("one", 0) + "</sequence></once>" +
			"<loop type=\"CutScene\"><doLoop>true</doLoop><sequence>" + Clip("tick", 0.5f) + "</sequence></loop>" +
			"</cutSceneFacade></facades>" +
			"<events><Cut><playIntro><p><target>facades.cutSceneFacade</target><event>play</event><scene>intro</scene></p></playIntro>" +
			"<stopLoop><s><target>facades.cutSceneFacade</target><event>force stop</event><scene>loop</scene></s></stopLoop></Cut></events></data>");
		Unit.Events("Cut.a", "Cut.b", "Cut.c", "Cut.skip", "Cut.exit", "Cut.one", "Cut.tick");
		FacadeManager.Instance.init();
		return (CutSceneFacade)Unit.Item("facades.cutSceneFacade");
	}

	static void Run(CutSceneFacade facade, int frames)
	{
		Time.deltaTime = 0.5f;
		for (int i = 0; i < frames; i++)
		{
			facade.update();
		}
	}

	[Fact]
	public void ClipsPlayAtTheirTimesThenTheSceneExits()
	{
		CutSceneFacade facade = Start();
		FacadeManager.Instance.dispatchEvent("Cut.playIntro");
		Run(facade, 1);
		// After one half-second frame, only clip a (time 0) is due.
		Assert.Equal(new[] { "Cut.a" }, EventLog.Names);
		// One long frame plays every clip that is due.
		Time.deltaTime = 1.5f;
		facade.update();
		// With 0.5 + 1.5 = 2 seconds elapsed, b and c are reached, and intro's onExit clip
		// follows.
		Assert.Equal(new[] { "Cut.a", "Cut.b", "Cut.c", "Cut.exit" }, EventLog.Names);
		Assert.False(((CutScene)Unit.Item("facades.cutSceneFacade.intro")).isPlaying);
	}

	[Fact]
	public void EscapeSkipsToTheMandatoryClipsAndTheSkipClips()
	{
		CutSceneFacade facade = Start();
		facade.Play("skippy");
		facade.Play("intro");
		Run(facade, 1);
		Input.ReleaseKey(KeyCode.Escape);
		Run(facade, 1);
		// Skippy has canSkip, so the Escape release ends it, yet it still plays its mandatory b
		// and its onSkip clip. Intro has no canSkip and keeps playing, reaching b at 1 second.
		Assert.Equal(new[] { "Cut.a", "Cut.a", "Cut.b", "Cut.b", "Cut.skip" }, EventLog.Names);
		Assert.False(((CutScene)Unit.Item("facades.cutSceneFacade.skippy")).isPlaying);
		Assert.True(((CutScene)Unit.Item("facades.cutSceneFacade.intro")).isPlaying);
	}

	[Fact]
	public void APlayOnceSceneOnlyPlaysOnceAndALoopRunsUntilStopped()
	{
		CutSceneFacade facade = Start();
		facade.Play("once");
		Run(facade, 1);
		facade.Play("once");
		Run(facade, 1);
		Assert.True(Unit.Item("facades.cutSceneFacade.once.hasPlayed").Value.Bool);

		facade.Play("loop");
		Run(facade, 3);
		FacadeManager.Instance.dispatchEvent("Cut.stopLoop");
		Run(facade, 3);
		// The second Play of once adds no Cut.one, and no tick follows the force stop.
		Assert.Equal(new[] { "Cut.one", "Cut.tick", "Cut.tick", "Cut.tick" }, EventLog.Names);
	}
}
