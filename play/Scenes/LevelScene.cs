// The level scene ("LevelSence"): the board with its prefabs, the level's managers, head UI, sounds and camera.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class LevelScene
{
	static readonly string[] Colors = { "G", "Y", "B", "R", "V", "O" };
	static readonly M_ItemType[] Specials = { M_ItemType.FiveMarch, M_ItemType.CrossMarch, M_ItemType.FourMarch_Row, M_ItemType.FourMarch_Column, M_ItemType.SquareMarch };

	public static void Build()
	{
		Prefabs.Camera();
		Prefabs.Sounds();
		Prefabs.Score();
		Engine.Prefab("Pool/" + PoolType.ItemDeadEffect, delegate { return global::Build.Sprite("ItemDeadEffect", null).gameObject; });

		GameObject global = global::Build.Obj("Global", null);
		SpriteRenderer bg = global::Build.Sprite("Background", global.transform);
		GameObject board = global::Build.Obj("GamePlay", global.transform);
		M_GamePlay gp = board.AddComponent<M_GamePlay>();
		gp.m_Floors = new[] { Floor("Floor_A"), Floor("Floor_B") };
		gp.m_MultyItems = new GameObject[Colors.Length];
		for (int i = 0; i < Colors.Length; i++) gp.m_MultyItems[i] = Item("Item_" + Colors[i], M_ItemType.Normal, (M_ItemColor)(i + 1));
		gp.m_SpecialItems = new GameObject[Specials.Length];
		for (int i = 0; i < Specials.Length; i++) gp.m_SpecialItems[i] = Item("Special_" + Specials[i], Specials[i], M_ItemColor.Color_Null);
		gp.m_Blocks = LevelBlocks.With(Stone(), Book());
		gp.m_lightning = Plain("Lightning");
		gp.m_LightningHarvest = Plain("LightningHarvest");
		gp.m_Tool = Tool();
		gp.m_Flag = Plain("Flag");
		gp.m_PopupCanvas_Start = MapScene.StartPopup();
		gp.LoadingCanvas = Prefabs.LoadingCanvas;
		EndParts.Level(gp);
		global::Build.Set(gp, "background", bg.transform);
		AnimationCurve line = AnimationCurve.Linear(0, 0, 1, 1);
		foreach (string c in new[] { "Curve_SwapItem_Move_Up", "Curve_SwapItem_Move_Down", "Curve_SwapItem_Advance_Move_Down" })
			global::Build.Set(gp, c, line);
		global::Build.Set(gp, "Curve_SwapItem_Scale_Up", Bump(1.15f));
		global::Build.Set(gp, "Curve_SwapItem_Advance_Scale_Up", Bump(1.15f));
		global::Build.Set(gp, "Curve_SwapItem_Scale_Down", Bump(0.9f));
		global::Build.Set(gp, "Curve_SwapItem_Advance_Scale_Down", Bump(0.9f));
		global::Build.Set(gp, "Curve_SwapItem_Advance_Rotate_Down", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 10), new Keyframe(1, 0)));

		GameObject head = Prefabs.Canvas("HeadCanvas");
		Transform scaler = head.transform.FindChild("Scaler");
		BossParts.Build(gp, scaler);
		UIHeadManager ui = head.AddComponent<UIHeadManager>();
		global::Build.Set(ui, "m_LevelText", global::Build.Text("Text_Level", scaler, ""));
		global::Build.Set(ui, "m_ScoreText", global::Build.Text("Text_Score", scaler, ""));
		global::Build.Set(ui, "m_StepsText", global::Build.Text("Text_Steps", scaler, ""));
		global::Build.Set(ui, "m_GoalsText", global::Build.Text("Text_Goals", scaler, ""));
		Transform[] stars = new Transform[3];
		for (int i = 0; i < 3; i++) stars[i] = global::Build.UI("Star" + (i + 1), scaler).transform;
		global::Build.Set(ui, "m_StarPoses", stars);

		LevelManager lm = global::Build.Obj("LevelManager", null, typeof(LevelManager)).GetComponent<LevelManager>();
		lm.m_UIHeadManager = ui;
		ToolParts.Build(gp, lm, scaler);
		lm.m_Hero = Engine.Prefab(null, delegate
		{
			SkeletonAnimation s = global::Build.Skeleton("Hero", null, "LevelHero");
			s.gameObject.AddComponent<HeroManager>();
			global::Build.Obj("Bone", s.transform);
			return s.gameObject;
		});
		global::Build.Set(lm, "_glbScaleTrans", global.transform);
		global::Build.Obj("MarchManager", null, typeof(MarchManager));
		global::Build.Obj("MoveEffectManager", null, typeof(MoveEffectManager));
	}

	static AnimationCurve Bump(float mid)
	{
		return new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, mid), new Keyframe(1, 1));
	}

	static GameObject Plain(string name)
	{
		return Engine.Prefab(null, delegate { return global::Build.Sprite(name, null).gameObject; });
	}

	static GameObject Floor(string name)
	{
		return Engine.Prefab(null, delegate
		{
			GameObject root = global::Build.Obj(name, null, typeof(SquareManager));
			SquareManager sq = root.GetComponent<SquareManager>();
			sq.m_upperSpriteRender = global::Build.Sprite("Upper", root.transform);
			sq.m_lowerSpriteRender = global::Build.Sprite("Lower", root.transform);
			sq.m_lowerSpriteRender2 = global::Build.Sprite("Lower2", root.transform);
			sq.m_lowerSprites = new Sprite[8];
			for (int i = 0; i < 8; i++) sq.m_lowerSprites[i] = new Sprite();
			global::Build.Set(sq, "m_floorSprite", global::Build.Sprite("Floor", root.transform));
			Color[] colors = new Color[9];
			for (int i = 0; i < 9; i++) colors[i] = Color.white;
			global::Build.Set(sq, "FloorColors", colors);
			return root;
		});
	}

	public static GameObject Item(string name, M_ItemType type, M_ItemColor color)
	{
		return Engine.Prefab(null, delegate
		{
			GameObject root = global::Build.Obj(name, null, typeof(ItemManager));
			ItemManager im = root.GetComponent<ItemManager>();
			im.ItemType = type;
			im.m_Color = color;
			global::Build.Set(im, "m_sprite", global::Build.Sprite("Sprite", root.transform));
			return root;
		});
	}

	static GameObject Stone()
	{
		return Engine.Prefab(null, delegate
		{
			GameObject root = global::Build.Obj("Stone", null, typeof(ItemManager), typeof(StoneManager));
			ItemManager im = root.GetComponent<ItemManager>();
			im.ItemType = M_ItemType.Stone;
			StoneManager sm = root.GetComponent<StoneManager>();
			sm.m_itemManager = im;
			sm.m_sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
			global::Build.Skeleton("Item", root.transform, "Stone");
			global::Build.Sprite("Image", root.transform);
			return root;
		});
	}

	static GameObject Book()
	{
		return Engine.Prefab(null, delegate
		{
			GameObject root = global::Build.Obj("Book", null, typeof(ItemManager), typeof(StoneManager));
			ItemManager im = root.GetComponent<ItemManager>();
			im.ItemType = M_ItemType.Book;
			im.m_Color = M_ItemColor.Color_Book;
			root.GetComponent<StoneManager>().m_itemManager = im;
			global::Build.Sprite("Item", root.transform);
			return root;
		});
	}

	static GameObject Tool()
	{
		return Engine.Prefab(null, delegate
		{
			SkeletonAnimation s = global::Build.Skeleton("Tool", null, "Tool");
			s.gameObject.AddComponent<ToolAnimation>();
			global::Build.Obj("ItemBone", s.transform);
			return s.gameObject;
		});
	}
}
