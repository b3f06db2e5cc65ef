/*
 * Exercises the tool panel through Session's Run command strings and reads the grid back through
 * Host.Board() to check what each tool does. A locked tool is unlocked by clicking its button,
 * which logs the ad call, then clicking its Claim object; clicking the button again arms it, and
 * tapping a cell applies it. Board, Until and Playing are the polling helpers the tests share.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests : Session
{


	/// <summary>The board as Host.Board() shows it: [x, y] tokens.</summary>
	static string[,] Board()
	{
		string[] rows = Host.Board().Split('\n');
		string[,] c = new string[9, 9];
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++) c[x, y] = rows[8 - y].Substring(2 + 3 * x, 2).Trim();
		return c;
	}

	bool Until(Func<string[,], bool> ok)
	{
		// At most 60 checks with 0.1 s waits between them; it returns false rather than throwing,
		// so callers wrap it in Assert.True.
		for (int i = 0; i < 60; i++)
			if (ok(Board())) return true;
			else Run("wait 0.1");
		return false;
	}

	/// <summary>
	/// Any stops at the first output containing "state playing", so it waits only as long as
	/// needed, up to 150 rounds.
	/// </summary>
	bool Playing() { return Enumerable.Range(0, 150).Any(i => Run("wait 0.1", "show").Contains("state playing")); }

	static SkeletonAnimation Skin(string tool) { return Host.Find("Tool_" + tool).GetComponent<SkeletonAnimation>(); }

	[Fact]
	public void Hammer_VideoUnlocksClaimFliesArmPutBackUseOnce()
	{
		Level(1);
		MeshRenderer button = Host.Find("Tool_Hammer").GetComponent<MeshRenderer>();
		Assert.Contains("ad: showAdVideo", Run("click Tool_Hammer/Button"));
		Assert.False(button.enabled);
		Run("click Claim_Hammer", "wait 2");
		Assert.True(button.enabled);
		Assert.Throws<ArgumentException>(() => Host.Find("Claim_Hammer"));
		Assert.Contains("state useTools", Run("click Tool_Hammer/Button", "show"));
		Assert.Equal("hammer_loop_active", Skin("Hammer").AnimationName);
		// A second click on the armed tool puts it back and restores the normal loop without using
		// it.
		Assert.Contains("state playing", Run("click Tool_Hammer/Button", "show"));
		Assert.Equal("hammer_loop_normal", Skin("Hammer").AnimationName);
		Assert.Equal(0, button.sortingOrder);
		Run("click Tool_Hammer/Button");
		string[,] b = Board();
		Assert.Contains("log: tool Hammer at 4,4", Run("tap 4 4", "wait 0.6"));
		string[,] a = Board();
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++) Assert.Equal(x == 4 && y == 4 ? "." : b[x, y], a[x, y]);
		Assert.True(Playing());
		Assert.False(button.enabled);
		// After one use the button stays hidden and clicks no longer enter useTools.
		Assert.DoesNotContain("state useTools", Run("click Tool_Hammer/Button", "show"));
	}

	[Theory]
	[InlineData("FlyBroom")]
	[InlineData("MagicCap")]
	[InlineData("ExchangeItems")]
	[InlineData("ResetAllItems")]
	public void EachTool_ChangesTheBoardItsWay(string tool)
	{
		Level(1);
		Run("click Tool_" + tool + "/Button", "click Claim_" + tool, "wait 2", "click Tool_" + tool + "/Button");
		string[,] b = Board();
		Run("tap 4 4");
		switch (tool)
		{
			case "FlyBroom":
				Assert.True(Until(c => Enumerable.Range(0, 9).All(x => c[x, 4] == ".")));
				break;
			case "MagicCap":
				// Every cell holding the tapped cell's token must clear; if b[4,4] is "R", all "R"
				// cells become "." and the rest stay.
				Assert.True(Until(c => Enumerable.Range(0, 81).All(i => c[i % 9, i / 9] == (b[i % 9, i / 9] == b[4, 4] ? "." : b[i % 9, i / 9]))));
				Run("wait 3");
				Assert.DoesNotContain(Engine.Roots, g => g.name == "Tool(Clone)");
				break;
			case "ExchangeItems":
				// Takes the first column in row 4 whose token differs from the tapped one, so the
				// swap is visible on the board.
				int x2 = Enumerable.Range(0, 9).First(x => b[x, 4] != b[4, 4]);
				Run("tap " + x2 + " 4");
				Assert.True(Until(c => c[4, 4] == b[x2, 4] && c[x2, 4] == b[4, 4]));
				break;
			default:
				Assert.True(Until(c => !c.Cast<string>().SequenceEqual(b.Cast<string>())));
				// The shuffle must keep the same tokens, so both boards are compared as sorted
				// lists.
				Assert.Equal(b.Cast<string>().OrderBy(t => t), Board().Cast<string>().OrderBy(t => t));
				break;
		}
		Assert.True(Playing());
	}

	[Fact]
	public void Rules_ClicksOutsidePlayingOrOffTheGuide_HandPutBack_GuidePose()
	{
		Level(16, 3);
		Assert.DoesNotContain("showAdVideo", Run("show", "click Tool_ExchangeItems/Button"));
		Run("wait 4");
		// Tapping 0,0 is off the guided cell, so the button still does not open the ad.
		Assert.DoesNotContain("showAdVideo", Run("click Tool_ExchangeItems/Button", "tap 0 0", "click Tool_ExchangeItems/Button"));
		Assert.Contains("showAdVideo", Run("tap 4 2", "click Tool_ExchangeItems/Button"));
		Run("click Claim_ExchangeItems", "wait 2", "click Tool_ExchangeItems/Button", "tap 1 1", "wait 2.5");
		GameObject item = M_GamePlay.Instance.ItemPool[1, 1];
		// While the tool is held, the item at 1,1 is parented elsewhere; putting the tool back
		// restores both its parent and its pool slot.
		Assert.NotEqual(M_GamePlay.Instance.transform, item.transform.parent);
		Assert.Contains("state playing", Run("click Tool_ExchangeItems/Button", "show"));
		Run("wait 2");
		Assert.Equal(M_GamePlay.Instance.transform, item.transform.parent);
		Assert.Equal(item, M_GamePlay.Instance.ItemPool[1, 1]);

		ToolManager cap = Host.Find("Tool_MagicCap").GetComponent<ToolManager>();
		cap.GuideThisTool();
		Run("wait 9.8");
		// The guide pose is still showing 9.8 s after GuideThisTool and has ended by 10.1 s.
		Assert.Equal("magiccap_loop_guide", Skin("MagicCap").AnimationName);
		Run("wait 0.3");
		Assert.Equal("magiccap_loop_normal", Skin("MagicCap").AnimationName);
		cap.ReFillTool();
		Assert.Equal("magiccap_supply", Skin("MagicCap").state.GetCurrent(1).ToString());
	}

	[Fact]
	public void GuidedLevel_ShowsItsGuideTextUntilTheGuideCellIsPlayed()
	{
		Level(21);
		string guide = "HeadCanvas/Scaler/Text_Guide: Match in an L or T shape for a cross blast.";
		string s = Run("show", "swap 5 3 6 3", "wait 1", "show");
		// Split counts the occurrences: the guide text must appear in both show outputs.
		Assert.Equal(2, s.Split(guide).Length - 1);
		Assert.DoesNotContain("special", s);
		s = Run("swap 6 3 5 3", "wait 4", "show");
		Assert.Contains("log: special CrossMarch at 5,3", s);
		Assert.DoesNotContain("Text_Guide", s);
	}
}
