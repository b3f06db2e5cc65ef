// The engine host's part of the start program: registers the scenes and prefabs, runs the player loop, turns
// typed commands into input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	static bool subscribed;

	/// <summary>Fresh engine with the scenes and prefabs registered; the title scene loaded.</summary>
	public static void Start(bool testMode)
	{
		Engine.Reset();
		if (!subscribed) Engine.SceneLoaded += name => Say("scene: " + name + " loaded");
		subscribed = true;
		M_Functions.IsTestMod = testMode;
		Engine.RegisterScene(0, "Title", TitleScene.Build);
		Engine.RegisterScene(1, "MapSence", MapScene.Build);
		Engine.RegisterScene(2, "LevelSence", LevelScene.Build);
		Prefabs.Register();
		Application.LoadLevel(0);
		Engine.Tick();
	}

	static void Say(string line) { Engine.Out.WriteLine(line); }

	/// <summary>Runs one command line; false on quit.</summary>
	public static bool Execute(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		try
		{
			switch (a[0])
			{
				case "quit": return false;
				case "wait": Engine.Run(float.Parse(a[1], Inv)); Say("waited " + a[1] + " s"); break;
				case "click": Engine.Click(Find(a[1])); Engine.Tick(); Say("clicked " + a[1]); break;
				case "drag": Engine.Drag(Find(a[1]), new Vector2(0, float.Parse(a[2], Inv))); Engine.Tick(); Say("dragged " + a[1] + " " + a[2]); break;
				case "swap": Swap(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]), int.Parse(a[4])); Say("swapped " + string.Join(" ", a, 1, 4)); break;
				case "tap": Tap(int.Parse(a[1]), int.Parse(a[2])); Say("tapped " + a[1] + " " + a[2]); break;
				case "show": Show(); break;
				case "pref": Say(a[1] + " = " + Pref(a[1])); break;
				default: Say("error: unknown command " + a[0]); break;
			}
		}
		catch (Exception e) when (!(e is OutOfMemoryException))
		{
			Say("error: " + a[0] + ": " + e.Message);
		}
		return true;
	}

	static IEnumerable<Transform> All(Transform t)
	{
		yield return t;
		for (int i = 0; i < t.childCount; i++)
			foreach (Transform c in All(t.GetChild(i))) yield return c;
	}

	static IEnumerable<Transform> Active()
	{
		return Engine.Roots.Where(g => g.activeSelf).SelectMany(g => All(g.transform)).Where(t => t.gameObject.activeInHierarchy);
	}

	public static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	/// <summary>The first active object whose name, or whose path's ending, is the given one.</summary>
	public static GameObject Find(string name)
	{
		Transform t = Active().FirstOrDefault(x => ("/" + Path(x)).EndsWith("/" + name));
		if (t == null) throw new ArgumentException("no active object " + name);
		return t.gameObject;
	}

	static Vector3 Cell(int x, int y)
	{
		M_GamePlay g = M_GamePlay.Instance;
		if (g == null) throw new InvalidOperationException("not in a level");
		Vector3 world = g.transform.position + new Vector3((x - 4) * g.UnitScale, (y - 4) * g.UnitScale, 0);
		return Camera.main.WorldToScreenPoint(world);
	}

	static void Swap(int x1, int y1, int x2, int y2)
	{
		Vector3 from = Cell(x1, y1), to = Cell(x2, y2);
		Engine.SetMouse(from, true);
		Engine.Tick();
		for (int i = 1; i <= 4; i++)
		{
			Engine.SetMouse(Vector3.Lerp(from, to, i / 4f), true);
			Engine.Tick();
		}
		Engine.SetMouse(to, false);
		Engine.Tick();
	}

	static void Tap(int x, int y)
	{
		Vector3 p = Cell(x, y);
		Engine.SetMouse(p, true);
		Engine.Tick();
		Engine.SetMouse(p, false);
		Engine.Tick();
	}

	static string Pref(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return "(none)";
		string s = PlayerPrefs.GetString(key, "\0");
		return s != "\0" ? s : PlayerPrefs.GetInt(key, 0).ToString();
	}

	static void Show()
	{
		Say("scene: " + Engine.SceneName);
		foreach (Transform t in Active())
		{
			Text text = t.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) Say("  " + Path(t) + ": " + text.text);
			TextMesh mesh = t.GetComponent<TextMesh>();
			if (mesh != null && !string.IsNullOrEmpty(mesh.text)) Say("  " + Path(t) + ": " + mesh.text);
		}
		if (M_GamePlay.Instance != null) Say(Board());
	}

	/// <summary>The level's board, row 8 first: a colour letter (G Y B R V O) and a mark for a special or blocker.</summary>
	public static string Board()
	{
		M_GamePlay g = M_GamePlay.Instance;
		StringBuilder sb = new StringBuilder();
		for (int y = 8; y >= 0; y--)
		{
			sb.Append(" ");
			for (int x = 0; x < 9; x++) sb.Append(' ').Append(Token(g, x, y));
			sb.AppendLine();
		}
		LevelManager lm = LevelManager.Instance;
		if (lm != null) sb.Append("  score " + lm.m_scoreInLevel + "  steps " + lm.getSteps() + "  ");
		sb.Append("state " + g.m_gameState);
		return sb.ToString();
	}

	static string Token(M_GamePlay g, int x, int y)
	{
		SquareManager floor = g.FloorPool[x, y];
		GameObject item = g.ItemPool[x, y];
		if (floor == null) return "  ";
		string mark = floor.isLock ? "@" : floor.isBlocked ? "#" : floor.isFrozen ? "*" : "";
		if (item == null) return ("." + mark).PadRight(2);
		ItemManager im = item.GetComponent<ItemManager>();
		string colour = "." ;
		if (im != null && im.m_Color >= M_ItemColor.Color_G && im.m_Color <= M_ItemColor.Color_O) colour = im.m_Color.ToString().Substring(6);
		string type = im == null ? "?" : Special(im.ItemType);
		return (colour + type + mark).PadRight(2);
	}

	static string Special(M_ItemType t)
	{
		switch (t)
		{
			case M_ItemType.Normal: return "";
			case M_ItemType.FiveMarch: return "5";
			case M_ItemType.CrossMarch: return "+";
			case M_ItemType.FourMarch_Row: return "-";
			case M_ItemType.FourMarch_Column: return "|";
			case M_ItemType.SquareMarch: return "%";
			default: return "!";
		}
	}
}
