// The level scene's tools: five tool buttons, each with its ad gift, click area, claim button and gift skeleton; the guide text.
using UnityEngine;

/// <summary>
/// Each button is named after M_Tool_Type value i, so the first five enum values name the five
/// buttons. Its x is (i - 2) * 200, which puts the buttons at -400, -200, 0, 200 and 400.
/// </summary>
public static class ToolParts
{
	public static void Build(M_GamePlay gp, LevelManager lm, Transform head)
	{
		Transform bar = global::Build.Obj("ToolBar", null).transform;
		gp.m_ToolButtons = new ToolManager[5];
		for (int i = 0; i < 5; i++)
		{
			string name = ((M_Tool_Type)i).ToString();
			SkeletonAnimation s = global::Build.Skeleton("Tool_" + name, bar, "ToolButton");
			s.transform.localPosition = new Vector3((i - 2) * 200, -800, 0);
			ToolManager tm = gp.m_ToolButtons[i] = s.gameObject.AddComponent<ToolManager>();
			global::Build.Skeleton("AdsGift", s.transform, "ToolButton").AnimationName = "RC2";
			global::Build.Obj("Button", s.transform);
			// The gift skeleton and the claim button are made at the scene root, not under the
			// button, and both start hidden.
			SkeletonAnimation gift = global::Build.Skeleton("Gift_" + name, null, "ToolGift");
			gift.gameObject.SetActive(false);
			GameObject claim = global::Build.Obj("Claim_" + name, null, typeof(TweenScale_Frame));
			claim.transform.position = new Vector3(0, -300, 0);
			claim.SetActive(false);
			// tm is declared inside the loop body, so each lambda keeps its own iteration's tool
			// and calls ClaimButtonClick on it.
			EventTriggerListener.Get(claim).onClick = go => tm.ClaimButtonClick();
			global::Build.Set(tm, "giftToolAnimation", gift);
			global::Build.Set(tm, "Button_Claim", claim.transform);
		}
		// The guide text starts empty and hidden. LevelManager.StartGuide fills and shows it, and
		// CheckGuidePos hides it again.
		lm.m_GuideText = global::Build.Text("Text_Guide", head, "");
		lm.m_GuideText.gameObject.SetActive(false);
	}
}
