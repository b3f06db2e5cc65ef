// The map scene ("MapSence", index 1) as its scene file holds it, and the map's prefabs (clouds, level
// button, lock cloud, heart effect, popups), with blank art.
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class MapScene
{
	static readonly Color[] StyleColors = { new Color(1f, 1f, 1f, 1f), new Color(0.75f, 0.8f, 1f, 0.85f) };

	public static void Build()
	{
		Prefabs.Camera();
		Prefabs.Sounds();
		B.Set(B.Obj("MapSource", null, typeof(MapSource)).GetComponent<MapSource>(), "m_LoadingCanvas", Prefabs.LoadingCanvas);
		B.Asset("Map/LockCloud", delegate
		{
			GameObject root = B.UI("LockCloud", null, typeof(Map_LockCloud));
			B.Skeleton("Cloud", root.transform, "LockCloud");
			return root;
		});
		GameObject getMore = GetMorePopup();
		Head(getMore);

		GameObject canvas = Prefabs.Canvas("MapCanvas");
		Transform scaler = canvas.transform.FindChild("Scaler");
		Transform bgs = B.UI("Bgs", scaler).transform;
		int n = StyleColors.Length;
		Graphic[] bgList = new Graphic[n], curtainList = new Graphic[n];
		MapStyle[] styles = new MapStyle[n];
		GameObject[] clouds = { Cloud("CloudA", 1f), Cloud("CloudB", -1f) };
		GameObject ex = B.Asset("Map/ExCloud", delegate { return B.Sprite("ExCloud", null).gameObject; });
		for (int i = 0; i < n; i++)
		{
			bgList[i] = B.Image("Bg" + i, bgs);
			bgList[i].gameObject.AddComponent<Curtain>();
			curtainList[i] = B.Image("Curtain" + i, bgs);
			curtainList[i].gameObject.AddComponent<Curtain>();
			styles[i] = new MapStyle { _bgCloudPfbs = clouds, _exCloudPfbs = new[] { ex }, _exOffsetX = new ValMinMax(300f, 420f), _cloudFadeColor = StyleColors[i] };
		}
		GameObject map = B.UI("Map", scaler, typeof(ScrollRect));
		Transform scale = B.UI("Scale", map.transform).transform;
		RectTransform view = (RectTransform)B.UI("View", scale).transform;
		ScrollRect scroll = map.GetComponent<ScrollRect>();
		scroll.content = view;
		scroll.horizontal = false;
		Transform cloudsRoot = B.UI("Clouds", view).transform;
		Image cloudEnd = B.Image("CloudEnd", view);
		GameObject step = B.Sprite("Step", view).gameObject;
		SkeletonAnimation joker = B.Skeleton("Joker", view, "Joker");
		joker.gameObject.AddComponent<RectTransform>();
		joker.gameObject.AddComponent<Map_GiftJoker>();
		B.Image("ScreenShot", scaler).gameObject.SetActive(false);

		MapsManager m = canvas.AddComponent<MapsManager>();
		B.Set(m, "_glbScaleTrans", scale);
		B.Set(m, "_viewRootTrans", view);
		B.Set(m, "_scrollRect", scroll);
		B.Set(m, "_cloudsRootTrans", cloudsRoot);
		B.Set(m, "_btnLevelPfb", BtnLevel());
		B.Set(m, "_giftJoker", joker.GetComponent<Map_GiftJoker>());
		B.Set(m, "_cloudEnd", cloudEnd.transform);
		B.Set(m, "_mapStyles", styles);
		B.Set(m, "_bgList", bgList);
		B.Set(m, "_curtainList", curtainList);
		B.Set(m, "CloudEnd_CN", new Sprite());
		B.Set(m, "Go_HeartUseEffect", B.Asset("Map/HeartUseEffect", delegate
		{
			SkeletonAnimation s = B.Skeleton("HeartUseEffect", null, "HeartUse");
			s.gameObject.AddComponent<HeartUseEffect>();
			s.AnimationName = "animation";
			return s.gameObject;
		}));
		B.Set(m, "GetMore", getMore);
		B.Set(m, "m_HeadImg", B.Image("HeadImg", scaler));
		m.m_PopupCanvas = StartPopup();
		m.m_Popup_Fabulous = FabulousPopup();
		m.Step = step;
		EndParts.Map(scaler);
	}

	/// <summary>The header: lives, countdown, add-life button, ad icon frame and the test buttons.</summary>
	static void Head(GameObject getMore)
	{
		GameObject canvas = Prefabs.Canvas("HeadCanvas");
		Transform scaler = canvas.transform.FindChild("Scaler");
		Transform heart = B.UI("Heart", B.UI("Head", scaler).transform).transform;
		Image heartImg = B.Image("Heart_Image", heart);
		B.Image("Image", heartImg.transform);
		B.Image("Add_button", heart);
		GameObject fill = B.Image("Button_HeartFill", scaler).gameObject, clear = B.Image("Button_ClearData", scaler).gameObject;
		HeadInMap h = canvas.AddComponent<HeadInMap>();
		h.GetMore = getMore;
		B.Set(h, "m_heart", B.Text("Heart_Text", heart, ""));
		B.Set(h, "m_Timer", B.Text("Timer", heart, ""));
		h._heartTrans = (RectTransform)heartImg.transform;
		h._adIconFrame = B.Image("AdIconFrame", scaler).gameObject;
		B.Set(h, "Button_HeartFill", fill);
		B.Set(h, "Button_ClearData", clear);
		// The buttons' click events, as the scene wires them to the test functions.
		EventTriggerListener.Get(fill).onClick = go => h.HeartFill();
		EventTriggerListener.Get(clear).onClick = go => h.ClearData();
	}

	/// <summary>The level button: Map_BtnLevel over its LevelInMap marker (stone, number, stone image, stars).</summary>
	static GameObject BtnLevel()
	{
		return B.Asset("Map/BtnLevel", delegate
		{
			GameObject btn = B.UI("BtnLevel", null, typeof(Map_BtnLevel));
			GameObject lv = B.Obj("Level", btn.transform, typeof(LevelInMap));
			LevelInMap l = lv.GetComponent<LevelInMap>();
			l.m_Level = lv;
			l.m_AStone = B.Skeleton("Stone", lv.transform, "LevelStone");
			l.m_BossLevelAssetes = SkeletonDataAsset.Get("LevelBoss");
			l.m_Text_Level = B.Obj("Text_Level", lv.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
			B.Sprite("LevelImg", lv.transform);
			B.Obj("BoneFollower", lv.transform);
			l.m_AStar1 = Star(lv.transform, "Star1");
			l.m_AStar2 = Star(lv.transform, "Star2");
			l.m_AStar3 = Star(lv.transform, "Star3");
			l.Star1 = l.m_AStar1.gameObject;
			l.Star2 = l.m_AStar2.gameObject;
			l.Star3 = l.m_AStar3.gameObject;
			B.Set(btn.GetComponent<Map_BtnLevel>(), "_level", l);
			return btn;
		});
	}

	static SkeletonAnimation Star(Transform parent, string name)
	{
		SkeletonAnimation s = B.Skeleton(name, parent, "LevelStar");
		B.Sprite("StarImg", s.transform);
		return s;
	}

	/// <summary>A background cloud with its art, two random decorations and five level attach points (lowest first, zigzag
	/// starting on side dir): six clouds to a 30-level segment, so segments start on a new cloud.</summary>
	static GameObject Cloud(string name, float dir)
	{
		return B.Asset("Map/" + name, delegate
		{
			GameObject c = B.UI(name, null, typeof(Map_BgCloud));
			GameObject img = B.Sprite("Img", c.transform).gameObject;
			GameObject[] decos = { B.Sprite("Deco0", img.transform).gameObject, B.Sprite("Deco1", img.transform).gameObject };
			Transform[] pts = new Transform[5];
			for (int i = 0; i < pts.Length; i++)
			{
				pts[i] = B.UI("Pt" + i, c.transform).transform;
				pts[i].localPosition = new Vector3((i % 2 == 0 ? -180f : 180f) * dir, (i - 2) * 150f);
			}
			Map_BgCloud m = c.GetComponent<Map_BgCloud>();
			B.Set(m, "_attachPts", pts);
			B.Set(m, "_imgRoot", img);
			B.Set(m, "_randImgs", decos);
			return c;
		});
	}

	/// <summary>The level start popup (PopupManager); the level scene can use it too.</summary>
	public static GameObject StartPopup()
	{
		return B.Asset("Popup/Start", delegate
		{
			GameObject root = Prefabs.Popup("Popup_Start", true);
			Transform bg = B.Image("Background_Level", root.transform.Find("Scaler/Scaler")).transform;
			PopupManager p = root.AddComponent<PopupManager>();
			B.Set(p, "Text_Level", B.Text("Text_Level", bg, ""));
			B.Set(p, "Text_Goals", B.Text("Text_Goals", bg, ""));
			B.Set(p, "Text_Play", B.Text("Text_Play", B.Image("Play", bg).transform, ""));
			return root;
		});
	}

	/// <summary>The out-of-lives popup (GetMore); the level scene can use it too.</summary>
	public static GameObject GetMorePopup()
	{
		return B.Asset("Popup/GetMore", delegate
		{
			GameObject root = Prefabs.Popup("Popup_GetMore", true);
			B.Set(root.AddComponent<GetMore>(), "Text_Title", B.Text("Text_Title", root.transform.Find("Scaler/Scaler"), ""));
			return root;
		});
	}

	static GameObject FabulousPopup()
	{
		return B.Asset("Popup/Fabulous", delegate
		{
			GameObject root = Prefabs.Popup("Popup_Fabulous", true);
			Transform bg = B.Image("Background", root.transform.Find("Scaler/Scaler")).transform;
			B.Image("Fabulous", bg);
			B.Obj("Light", bg, typeof(MeshRenderer));
			root.AddComponent<PopupManager_Fabulous>();
			return root;
		});
	}
}
