// The end-of-level prefabs as the game's prefab files hold them (victory, fail, buy-moves, challenge victory, harvest
// hero), with blank art, the map's challenge button and the level's ExitLevelManager.
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class EndParts
{
	public static void Level(M_GamePlay gp)
	{
		gp.m_PopupCanvas_Victory = B.Asset("Popup/Victory", Victory);
		gp.m_PopupCanvas_Victory_Challenge = B.Asset("Popup/VictoryChallenge", VictoryChallenge);
		gp.m_PopupCanvas_Fail = B.Asset("Popup/Fail", Fail);
		gp.BuyMoves = B.Asset("Popup/BuyMoves", delegate
		{
			GameObject root = Prefabs.Popup("BuyMoves", true);
			Transform s = root.transform.Find("Scaler/Scaler");
			B.Set(root.AddComponent<BuyMoves>(), "Text_Steps", B.Text("Text_Steps", B.Image("Button_Video", s).transform, ""));
			return root;
		});
		B.Set(gp, "m_harvestFx", B.Asset("Level/HarvestHero", delegate
		{
			SkeletonAnimation hero = B.Skeleton("HarvestHero", null, "Harvest");
			hero.AnimationName = "ruchang";
			Hero_HarvestManager h = hero.gameObject.AddComponent<Hero_HarvestManager>();
			B.Set(h, "m_animation", hero);
			B.Set(h, "_lightAni", B.Skeleton("Light", hero.transform, "Harvest"));
			B.Sprite("Curtain", hero.transform).color = new Color(0, 0, 0, 0.6f);
			return hero.gameObject;
		}));
		gp.gameObject.AddComponent<ExitLevelManager>();
	}

	public static void Map(Transform scaler)
	{
		GameObject button = B.Image("Button_Challenge", scaler).gameObject;
		EventTriggerListener.Get(button).onClick = button.AddComponent<ChallengeManager>().OnButtonClick;
	}

	static GameObject Victory()
	{
		GameObject root = Prefabs.Popup("PopupCanvas_Victory", true);
		Transform s = root.transform.Find("Scaler/Scaler"), bg = B.Image("Background_Level", s).transform;
		Stars(bg);
		PopupManager_Victory p = root.AddComponent<PopupManager_Victory>();
		B.Set(p, "Text_Level", B.Text("Text_Level", bg, ""));
		GameObject next = B.Image("Button_Next", s).gameObject;
		B.Set(p, "_btnNext", next);
		B.Set(p, "Text_Next", B.Text("Text_Next", next.transform, ""));
		B.Set(p, "_btnReplay", B.Image("Button_Replay", s).gameObject);
		B.Set(p, "_btnClose", s.FindChild("Button_Close").gameObject);
		SkeletonAnimation hero = B.Skeleton("Hero", s, "Victory"), gift = B.Skeleton("GiftBox", s, "Victory");
		hero.AnimationName = "RC";
		B.Set(p, "_skHero", hero);
		B.Set(p, "_heroRender", hero.GetComponent<MeshRenderer>());
		B.Set(p, "_skGiftBox", gift);
		gift.gameObject.SetActive(false);
		B.Set(p, "_sndVictory", Resources.Load<AudioClip>("Sounds/Victory"));
		B.Set(p, "_starScale", Vector3.one);
		return root;
	}

	static GameObject VictoryChallenge()
	{
		GameObject root = Prefabs.Popup("PopupCanvas_Victory_Challenge", false);
		Transform bg = B.Image("Background_Level", root.transform.Find("Scaler/Scaler")).transform;
		B.Image("OK", bg);
		Stars(bg);
		Transform score = B.UI("Score", bg).transform;
		B.Text("Text_Level", score, "");
		B.Text("Text_ScoreCount", score, "");
		B.Skeleton("Victory_Anim", bg, "VictoryChallenge").AnimationName = "SL_RC";
		B.Skeleton("Victory_Anim_Out", bg, "VictoryChallenge").AnimationName = "SL_TZ";
		root.AddComponent<PopupManager_Victory_Challenge>();
		Level_ChallengeManager l = root.AddComponent<Level_ChallengeManager>();
		Transform winner = B.Image("Winner", bg).transform;
		B.Set(l, "_winner", winner);
		B.Set(l, "_textLevel", B.Text("Text_Winner", winner, ""));
		return root;
	}

	static GameObject Fail()
	{
		GameObject root = Prefabs.Popup("PopupCanvas_Fail", true);
		Transform bg = B.Image("Background_Level", root.transform.Find("Scaler/Scaler")).transform;
		PopupManager_Fail p = root.AddComponent<PopupManager_Fail>();
		p.m_GetMovesPopup = MapScene.GetMorePopup();
		B.Set(p, "Text_TryAgain", B.Text("Text_TryAgain", B.Image("TryAgain", bg).transform, ""));
		B.Set(p, "Text_Describe", B.Text("Text_Describe", bg, ""));
		B.Set(p, "Text_Level", B.Text("Text_Level", bg, ""));
		Transform heart = B.Image("Heart", bg).transform;
		B.Set(p, "Go_Heart", heart.gameObject);
		B.Set(p, "Go_Text", B.UI("Text", heart).gameObject);
		GameObject free = B.Image("Free", heart).gameObject;
		free.SetActive(false);
		B.Set(p, "Go_Free", free);
		return root;
	}

	static void Stars(Transform bg)
	{
		Transform stars = B.UI("Stars_lighting", bg).transform;
		for (int i = 1; i <= 3; i++) B.Image("Star" + i, stars);
	}
}
