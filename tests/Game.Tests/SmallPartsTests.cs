/*
 * Builds or spawns single components apart from a full level and drives them frame by frame with
 * Run waits. Objects come from the pool, from ScoreManager or from Build helpers, which create
 * objects with the listed components and set a field. Each test checks what the component changes
 * after a set time: a toast's hero colour, the rating animations, an item's drop state, a physics
 * shadow, close tweens, a click listener and the screen adjusters at two screen sizes. The screen
 * test restores 1080 by 1920 in a finally block so later tests keep the default size.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SmallPartsTests : Parts
{
	[Fact]
	public void GameToast_TextTitleAndHeroFollowsFade()
	{
		Run("wait 3");
		GameToast t = PoolMaster.GetInstance().SpawnItem(PoolType.GameToast, Vector3.zero, Quaternion.identity).GetComponent<GameToast>();
		t.SetText("Saved");
		MeshRenderer hero = t.transform.FindChild("Scaler").FindChild("Hero").GetComponent<MeshRenderer>();
		Assert.False(hero.gameObject.activeSelf);
		// A CanvasGroup alpha of 0.5 shows the hero with _cColor 0.5 in every channel; 0.2 gives
		// 0.2.
		t.GetComponent<CanvasGroup>().alpha = 0.5f;
		string shown = Run("wait 0.1", "show");
		Assert.Contains("GameToast(Clone)/Scaler/Text: Saved", shown);
		Assert.Contains("GameToast(Clone)/Scaler/Title: Notice", shown);
		Assert.True(hero.gameObject.activeSelf);
		Assert.Equal(new Color(.5f, .5f, .5f, .5f), hero.material.GetColor("_cColor"));
		t.GetComponent<CanvasGroup>().alpha = .2f;
		Run("wait 0.05");
		Assert.Equal(new Color(.2f, .2f, .2f, .2f), hero.material.GetColor("_cColor"));
	}

	[Fact]
	public void EvaluateAnim_RatingVictoryLoopAndMapStar()
	{
		Level(2);
		ScoreManager sm = ScoreManager.Instance;
		EvaluateAnim rating = sm.LightingAUIStar(Vector2.zero, Quaternion.identity).GetComponent<EvaluateAnim>();
		rating.setEvaluate(3);
		Assert.Equal("3_dang", Anim(rating.gameObject).GetCurrent(1).ToString());
		Run("wait 1.3");
		// Unity's overloaded == reports a destroyed object as null, so this checks that the rating
		// was removed after 1.3 s.
		Assert.True(rating == null);
		EvaluateAnim victory = sm.LightingAVictoryStar(Vector2.zero, Quaternion.identity).GetComponent<EvaluateAnim>();
		victory.setVictoryStar();
		Run("wait 3");
		Assert.Equal("shengli_tanchuang_xunhuan", Anim(victory.gameObject).GetCurrent(2).ToString());
		Assert.InRange(Anim(victory.gameObject).TimeScale, 0.95f, 1.05f);
		GameObject star = sm.LightingAUIStar(Vector2.zero, Quaternion.identity);
		Run("wait 0.05");
		// Plays the map star animation on track 1 without looping; after 0.6 s the mesh renderer
		// is off and StarImg is active.
		Anim(star).SetAnimation(1, M_Functions.Star_Shining_in_map, false);
		Run("wait 0.6");
		Assert.False(star.GetComponent<MeshRenderer>().enabled);
		Assert.True(star.transform.FindChild("StarImg").gameObject.activeSelf);
		Assert.True(victory != null);
	}

	[Fact]
	public void Items_DropStateEnabledEveryTwoSeconds()
	{
		Run("wait 3");
		GameObject go = Build.Obj("Item", null, typeof(Animation), typeof(Items));
		Run("wait 0.1");
		AnimationState drop = go.GetComponent<Animation>()["ItemDrop 1"];
		// drop.enabled is reset to false at the end of each round, and each time it should turn on
		// between 1.8 s and 2.0 s.
		for (int i = 0; i < 2; i++, drop.enabled = false)
		{
			Run("wait 1.8");
			Assert.False(drop.enabled);
			Run("wait 0.2");
			Assert.True(drop.enabled);
		}
	}

	[Fact]
	public void KinematicShadow_ClonesPhysicsAndDrivesBones()
	{
		Run("wait 3");
		GameObject rig = Build.Obj("Rig", null);
		// The rig has scale 2, so the cloned joint's connectedAnchor should double from (1,0,0) to
		// (2,0,0).
		rig.transform.localScale = Vector3.one * 2;
		GameObject body = Build.Obj("Body", rig.transform, typeof(SkeletonUtilityBone), typeof(Rigidbody));
		GameObject arm = Build.Obj("Arm", body.transform, typeof(SkeletonUtilityBone), typeof(Rigidbody), typeof(Joint), typeof(Collider));
		arm.GetComponent<SkeletonUtilityBone>().boneName = "arm";
		arm.GetComponent<Joint>().connectedAnchor = new Vector3(1, 0, 0);
		body.AddComponent<SkeletonUtilityKinematicShadow>();
		Run("wait 0.05");
		// The clone is hidden under the rig and keeps both rigidbodies and the joint, but has no
		// bones and no shadow script, while the original body loses its physics parts.
		GameObject shadow = rig.transform.FindChild("Body(Clone)").gameObject;
		Assert.Equal(HideFlags.HideInHierarchy, shadow.hideFlags);
		Assert.Null(shadow.GetComponent<SkeletonUtilityKinematicShadow>());
		Assert.Empty(shadow.GetComponentsInChildren<SkeletonUtilityBone>());
		Assert.Equal(2, shadow.GetComponentsInChildren<Rigidbody>().Length);
		Assert.True(shadow.GetComponentInChildren<Joint>().connectedAnchor == new Vector3(2, 0, 0));
		Assert.Empty(body.GetComponentsInChildren<Component>(true).Where(c => c is Rigidbody || c is Joint || c is Collider));
		// The shadow's arm position is copied to the real arm, and the shadow follows the body's
		// new position.
		shadow.transform.FindChild("Arm").localPosition = new Vector3(3, 4, 0);
		body.transform.position = new Vector3(50, 0, 0);
		Run("wait 0.05");
		Assert.True(arm.transform.localPosition == new Vector3(3, 4, 0));
		Assert.True(shadow.transform.position == new Vector3(50, 0, 0));
	}

	[Fact]
	public void ToolClaim_ClosePlaysTheOutTweensOnce()
	{
		Run("wait 3");
		ToolClaim claim = Build.UI("ToolClaim", null, typeof(ToolClaim)).GetComponent<ToolClaim>();
		CommonCode.Tween tween = Build.UI("Scaler", claim.transform, typeof(CommonCode.Tween)).GetComponent<CommonCode.Tween>();
		Build.Set(claim, "_out", new[] { tween });
		Assert.Equal("sound: Sounds/Audios/UI_PushButton\n", Said(claim.ui_btnClose));
		Run("wait 0.15");
		Assert.InRange(tween.transform.localScale.x, 0.3f, 0.7f);
		// A second close prints nothing, and the scale reaches zero: the out tween plays only
		// once.
		Assert.Equal("", Said(claim.ui_btnClose));
		Run("wait 0.2");
		Assert.True(tween.transform.localScale == Vector3.zero);
	}

	[Fact]
	public void ToolText_HidesItselfOnStart()
	{
		GameObject go = Build.UI("ToolText", null, typeof(ToolText));
		Run("wait 0.05");
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void EventTriggerListener_OnClickElseOnClick2()
	{
		GameObject button = Build.UI("ListenerButton", null);
		EventTriggerListener l = EventTriggerListener.Get(button);
		string got = "";
		// onClick2 fires, with a non-null event, only while onClick is null; after onClick is set,
		// the click adds the button's name instead, and onDown fires both times.
		l.onClick2 = (go, e) => got += "2" + (e != null);
		l.onDown = go => got += "d";
		Run("click ListenerButton");
		l.onClick = go => got += go.name;
		Run("click ListenerButton");
		Assert.Equal("d2Trued" + button.name, got);
	}

	[Fact]
	public void ScreenAdjusters_At1920_AndWide()
	{
		// w, h, camera size, CanvasAdjust scale, CanvasAdjust2 height, Curtain x, y
		float[][] cases = { new[] { 1080f, 1920, 960, 1, 2730, 1, 1 }, new[] { 1536f, 2048, 870.968f, .75f, 2047.5f, 1.1022f, 1.3333f } };
		try
		{
			foreach (float[] c in cases)
			{
				Engine.SetScreen((int)c[0], (int)c[1]);
				// SetScreen runs before Host.Start so that start-up sees the new size; each
				// adjuster is checked after a short wait.
				Host.Start(true);
				GameObject c2 = Build.UI("Canvas2", null, typeof(Canvas), typeof(CanvasAdjust2));
				RectTransform scaler2 = Build.UI("Scaler", c2.transform).GetComponent<RectTransform>();
				Canvas c3 = Build.UI("Canvas3", null, typeof(Canvas), typeof(CanvasAdjust3)).GetComponent<Canvas>();
				Run("wait 0.05");
				Assert.Equal(c[2], Camera.main.orthographicSize, 2);
				GameObject title = Host.Find("TitleCanvas");
				Assert.Equal(c[3], title.transform.FindChild("Scaler").localScale.x, 3);
				Assert.Equal(RenderMode.ScreenSpaceCamera, title.GetComponent<Canvas>().renderMode);
				Assert.True(scaler2.sizeDelta == new Vector2(1536, c[4]));
				Assert.Equal(RenderMode.ScreenSpaceOverlay, c3.renderMode);
				Vector3 curtain = Host.Find("Scaler/Bg").transform.localScale;
				Assert.Equal(c[5], curtain.x, 3);
				Assert.Equal(c[6], curtain.y, 3);
			}
		}
		finally { Engine.SetScreen(1080, 1920); }
	}
}
