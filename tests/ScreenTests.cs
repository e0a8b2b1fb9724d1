/*
 * Checks two screen rules on a running game. The hint screen's icons must sit inside its bubbles
 * after it is shown in both click states, and the black cover set by an event must stay until the
 * screen fades in.
 */
using System.Linq;
using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>Screen rules, on the running game (HostDriver).</summary>
public class ScreenTests
{
	[Fact]
	public void HintIconsStandInTheirBubblesWhicheverLayoutCameBefore()
	{
		using HostDriver d = new HostDriver();
		d.Start("phone");
		d.Run("wait 3");
		GameControllerFacade game = Facades<GameControllerFacade>.Instance;
		ScreenSuperclass hint = (ScreenSuperclass)FacadeManager.Instance.getItem("facades.screenFacade.HintScreen");
		game.gameStage = 2;
		game.targetGameItemA = "A";
		game.targetGameItemL = "L";
		// Shown once with clicks allowed and once without, so the second layout follows the first.
		game.isSafeToClick = true;
		hint.showScreen();
		game.isSafeToClick = false;
		hint.showScreen();
		d.Run("wait 1");

		GUIRecord[] bubbles = GUI.LastPass.Where(r => r.StyleName.StartsWith("SLN_bubble")).ToArray();
		Assert.Equal(2, bubbles.Length);
		foreach (string icon in new[] { "SLN_icon_A", "SLN_icon_L" })
		{
			Vector2 centre = GUI.LastPass.Single(r => r.StyleName == icon).Rect.center;
			Assert.Contains(bubbles, b => b.Rect.Contains(centre));
		}
	}

	[Fact]
	public void SetToBlackKeepsTheScreenCoveredUntilItFadesIn()
	{
		using HostDriver d = new HostDriver();
		d.Start("phone");
		d.Run("wait 3");
		// An event added at run time that sends setToBlack to the transition screen.
		FacadeManager.Instance.XMLData.addXMLFromString("<data><events><Test><black><a>" +
			"<target>facades.screenFacade.TransitionScreen</target><event>setToBlack</event></a></black></Test></events></data>");
		FacadeManager.Instance.dispatchEvent("Test.black");
		d.Run("wait 3");
		Assert.Contains(GUI.LastPass, r => r.Kind.Contains("Texture") && r.Rect.width > Screen.width);
	}
}
