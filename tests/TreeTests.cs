/*
 * Holds the shared test setup and the tests of the data tree. Unit.Reset rebuilds the world each
 * unit test starts from, Unit.Events adds logging events, and EventLog records event names in a
 * static list that Reset empties. TreeTests cover path lookup, value parsing, XML merging, event
 * dispatch and GUI tweens.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>A fresh world for unit tests: engine, web API stand-in, data tree and the game's statics.</summary>
static class Unit
{
	public static void Reset(string xml)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "salon-unit-prefs.txt");
		PlayerPrefs.DeleteAll();
		LUFAPI.StandIn.StateFile = Path.Combine(Path.GetTempPath(), "salon-unit-state.xml");
		File.Delete(LUFAPI.StandIn.StateFile);
		LUFAPI.StandIn.Reset();
		LUFAPI.application.ApplicationSettings.Instance.gameId = string.Empty;
		ForgetSingletons();
		// Standalone mode is on by default; tests that want requests turn it off after this call.
		FriendsGameSceneFacade.IS_STANDALONE = true;
		Facades<ScreenFacade>.Register(null);
		EventLog.Names.Clear();
		// The XML is added last, after the singletons are dropped, so it goes into a new tree.
		FacadeManager.Instance.XMLData.addXMLFromString(xml);
	}

	/// <summary>Forgets the framework's and the game's singletons, as a new process would.</summary>
	public static void ForgetSingletons()
	{
		foreach (System.Type type in new[] { typeof(FacadeManager), typeof(FacadeFactory) })
		{
			// Both types hold their singleton in a private static field named instance.
			type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		GameSceneFacade.Instance = null;
		LegoAPI._instance = null;
	}

	public static TreeItem Item(string path)
	{
		return FacadeManager.Instance.getItem(path);
	}

	/// <summary>Adds events that each send their own name to the item "log".</summary>
	public static void Events(params string[] names)
	{
		FacadeManager.Instance.XMLData.addXMLFromString("<data><log type=\"EventLog\"/></data>");
		foreach (string name in names)
		{
			// The name must contain a dot. "Path.a" becomes group Path and event a, with one
			// action that sends "Path.a" to log; any text after a second dot is left out of the
			// path.
			string[] parts = name.Split('.');
			FacadeManager.Instance.XMLData.addXMLFromString("<data><events><" + parts[0] + "><" + parts[1] +
				"><a><target>log</target><event>" + name + "</event></a></" + parts[1] + "></" + parts[0] + "></events></data>");
		}
	}
}

/// <summary>Records the events sent to it.</summary>
public class EventLog : TreeItem
{
	/// <summary>
	/// The list is static, so it outlives each EventLog item; Reset clears it.
	/// </summary>
	public static readonly List<string> Names = new List<string>();

	public override void receiveEvent(TreeItem eventTreeItem)
	{
		Names.Add(eventTreeItem.getItem("event").Value.String);
	}
}

public class TreeTests
{
	[Fact]
	public void PathsFindAndCreateItems()
	{
		Unit.Reset("<data><a><b><c>1</c></b></a></data>");
		TreeItem a = Unit.Item("a");
		Assert.Equal("1", a.getItem("b.c").Value.String);
		// Missing steps give null, whether looked up from an item or from the root.
		Assert.Null(a.getItem("b.x"));
		Assert.Null(Unit.Item("a.x.c"));
		TreeItem made = a.getItem("b.x.y", CreationMode.Create);
		// A second Create call returns the existing item.
		Assert.Same(made, a.getItem("b.x.y", CreationMode.Create));
		Assert.Same(made, Unit.Item("a.b.x.y"));
		// b now holds c and x.
		Assert.Equal(2, a.getItem("b").items.Count);
	}

	[Fact]
	public void ValuesParseAndWriteWithTheInvariantCulture()
	{
		CultureInfo saved = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			// This runs under a comma culture: spaces are trimmed, "1" reads as true, a three-part
			// colour gets alpha 1, and written numbers use a dot.
			Value v = new Value();
			v.String = " 42 ";
			Assert.Equal(42, v.Int);
			v.String = "2.5";
			Assert.Equal(2.5f, v.Float);
			v.String = "TRUE";
			Assert.True(v.Bool);
			v.String = "1";
			Assert.True(v.Bool);
			v.String = "0.5,0.25,1";
			Assert.Equal(new Color(0.5f, 0.25f, 1f, 1f), v.Colour);
			v.String = "1.5,-2,3";
			Assert.Equal(new Vector3(1.5f, -2f, 3f), v.Vector3);

			v.Float = 0.75f;
			Assert.Equal("0.75", v.String);
			v.Bool = false;
			// Bools are written in lower case.
			Assert.Equal("false", v.String);
			v.Colour = new Color(0.5f, 0f, 1f, 0.25f);
			Assert.Equal("0.5,0,1,0.25", v.String);
			v.Vector3 = new Vector3(-1.5f, 0f, 2f);
			Assert.Equal("-1.5,0,2", v.String);
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = saved;
		}
	}

	[Fact]
	public void XmlMergesIntoTheTree()
	{
		Unit.Reset("<data><a><b>old</b><c>keep</c></a><clip type=\"Clip\"/></data>");
		TreeItem b = Unit.Item("a.b");
		FacadeManager.Instance.XMLData.addXMLFromString("<data><a><b>new</b><c></c><d>x</d><d>y</d></a></data>");
		// Merging keeps the existing item object and replaces its value, while an empty element
		// leaves the old value in place.
		Assert.Same(b, Unit.Item("a.b"));
		Assert.Equal("new", b.Value.String);
		Assert.Equal("keep", Unit.Item("a.c").Value.String);
		// Repeated elements are both added: a holds b, c, d and d, and the last one is y.
		Assert.Equal(4, Unit.Item("a").items.Count);
		Assert.Equal("y", Unit.Item("a").items[3].Value.String);
		// The type attribute sets the item's class.
		Assert.IsType<Clip>(Unit.Item("clip"));
	}

	[Fact]
	public void EventsReachTheirTargetsAndSkipMissingOnes()
	{
		Unit.Reset("<data><events><E><go>" +
			"<a><target>nowhere</target><event>lost</event></a>" +
			"<b><event>no target</event></b>" +
			"<c><target>log</target><event>got</event></c>" +
			"</go></E></events><log type=\"EventLog\"/></data>");
		// Actions with a missing target or no target are skipped, and dispatching an unknown event
		// does nothing.
		FacadeManager.Instance.dispatchEvent("E.go");
		Unit.Item("log").dispatchEvent("E.missing");
		Assert.Equal(new[] { "got" }, EventLog.Names);
	}

	[Fact]
	public void TweensCallBackOnceAtTheEnd()
	{
		Unit.Reset("<data/>");
		ComponentGroup group = new ComponentGroup();
		group.init("g", new Rect(0, 0, 10, 10), string.Empty, string.Empty, string.Empty);
		int calls = 0, replaced = 0;
		group.move(new Rect(500, 0, 10, 10), 1f, () => replaced++);
		// The second move replaces the first, whose callback is never called, and fades alpha to
		// 0.
		group.move(new Rect(100, 50, 20, 20), 1f, () => calls++, 0f);
		Time.deltaTime = 0.25f;
		// After one quarter-second update the group is moving.
		group.update();
		Assert.Equal(EMoveState.MOVING, group.currentMovementState);
		// Nine updates of 0.25 s make 2.25 s, past the 1 s move; the callback still runs just
		// once.
		for (int i = 0; i < 8; i++)
		{
			group.update();
		}
		Assert.Equal(1, calls);
		Assert.Equal(0, replaced);
		Assert.Equal(new Rect(100, 50, 20, 20), group.containingBox);
		Assert.Equal(0f, group.currentAlpha);
		Assert.Equal(EMoveState.ONSCREEN, group.currentMovementState);
	}
}
