/*
 * Checks two friends-game paths. ScreenEventsAreRoutedByName sends changeScreen and hideScreen
 * actions to a FriendsScreenFacade and checks that other events go to ScreenLog screens.
 * ABadFriendEntryFallsBackToTheTemplate runs the private friendship-list handler on a good, a
 * faulty and an empty friend entry, with a registered template avatar, and reads the avatars it
 * leaves behind.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>A screen that records the events routed to it.</summary>
public class ScreenLog : ScreenSuperclass
{
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		// The screen's id is prefixed so the assertion can tell which screen got the event.
		EventLog.Names.Add(getId() + ":" + eventTreeItem.getItem("event").Value.String);
	}
}

public class FriendsTests
{
	/// <summary>
	/// Each action is wrapped in an element named x that targets facades.screenFacade.
	/// </summary>
	static string Action(string name, string body)
	{
		return "<" + name + "><x><target>facades.screenFacade</target>" + body + "</x></" + name + ">";
	}

	[Fact]
	public void ScreenEventsAreRoutedByName()
	{
		Unit.Reset("<data><facades><screenFacade type=\"FriendsScreenFacade\"><a type=\"ScreenLog\"/><b type=\"ScreenLog\"/></screenFacade></facades>" +
			"<events><S>" +
			Action("toMissing", "<event>changeScreen</event><screen>zzz</screen><hideAll>true</hideAll>") +
			Action("toB", "<event>changeScreen</event><screen>b</screen><hideAll>true</hideAll>") +
			Action("hideB", "<event>hideScreen</event><screen>b</screen>") +
			Action("other", "<event>spin</event>") +
			"</S></events></data>");
		FacadeManager.Instance.init();
		ScreenSuperclass a = (ScreenSuperclass)Unit.Item("facades.screenFacade.a");
		ScreenSuperclass b = (ScreenSuperclass)Unit.Item("facades.screenFacade.b");
		a.showScreen();

		FacadeManager.Instance.dispatchEvent("S.toMissing");
		// A changeScreen to an unknown screen leaves the current one shown, despite hideAll.
		Assert.True(a.isVisible);
		FacadeManager.Instance.dispatchEvent("S.toB");
		Assert.False(a.isVisible);
		Assert.True(b.isVisible);
		FacadeManager.Instance.dispatchEvent("S.hideB");
		Assert.False(b.isVisible);
		// Screen-changing actions are not passed on to receiveEvent.
		Assert.Empty(EventLog.Names);
		FacadeManager.Instance.dispatchEvent("S.other");
		// Any other event reaches every screen, a before b.
		Assert.Equal(new[] { "a:spin", "b:spin" }, EventLog.Names);
	}

	[Fact]
	public void ABadFriendEntryFallsBackToTheTemplate()
	{
		Unit.Reset("<data><prototypes><apparelItems>" +
			"<hairs><matHair1>Hair1</matHair1></hairs><tops><matTop1>Top1</matTop1></tops>" +
			"<bottoms><matBottom1>Bottom1</matBottom1></bottoms><shoes><matShoes1>Shoes1</matShoes1></shoes>" +
			"<faces><matFace_Eyes1>Face_Eyes1</matFace_Eyes1><matFace_cheek1>Face_cheek1</matFace_cheek1><matFace_mouth1>Face_mouth1</matFace_mouth1></faces>" +
			"</apparelItems></prototypes></data>");
		// The stand-in server's first friend, Emma, as it sends her.
		string emma = File.ReadAllLines(LUFAPI.net.friends.FriendsServer.FriendsFile).First(l => l.StartsWith("&lt;friend"));
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		// The line is HTML-escaped, so it is decoded before being parsed.
		doc.LoadXml(System.Net.WebUtility.HtmlDecode(emma));

		AvatarItem nina = new AvatarItem();
		nina.load(doc.DocumentElement["save"]["avatar"].OuterXml);
		nina.avatarName = "Nina";
		nina.skinColor = Color.gray;
		AvatarFacade avatars = new AvatarFacade();
		avatars.addAvatar(nina);
		Facades<AvatarFacade>.Register(avatars);

		LegoAPI.Instance.friendsList = new[]
		{
			emma,
			SecurityElement.Escape("<friend id=\"Bad\"><save><avatar><id>x</id><name>x</name><sc>0,0,0,1</sc></avatar></save></friend>"),
			SecurityElement.Escape("<friend/>"),
		};
		// The handler is private, so it is called by reflection on a new facade.
		typeof(FriendsGameSceneFacade).GetMethod("onGetFriendshipListSuccess", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(new FriendsGameSceneFacade(), null);

		Assert.Equal(new Color(1f, 0.85f, 0.72f, 1f), avatars["Emma"].skinColor);
		Assert.Equal(Color.gray, avatars["Bad"].skinColor);
		Assert.Equal("Bad", avatars["Bad"].avatarName);
		// The bad entry keeps its own name but gets the template's gray skin, and the empty entry
		// is stored under "no name".
		Assert.Equal(Color.gray, avatars["no name"].skinColor);
	}
}
