// The start program's shared prefabs and scene parts, as the game's prefab files would hold them (blank art).
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
	public static GameObject LoadingCanvas;

	public static void Register()
	{
		LoadingCanvas = Engine.Prefab("LoadingCanvas", delegate
		{
			GameObject root = Canvas("LoadingCanvas");
			Transform scaler = root.transform.FindChild("Scaler");
			Build.Skeleton("Loading", scaler, "Loading");
			Build.Text("Text_Guide", scaler, "");
			LoadingManager m = root.AddComponent<LoadingManager>();
			Build.Set(m, "m_LoadText", Build.Text("Text_Loading", scaler, ""));
			Build.Set(m, "_imgLoading", Build.Image("Img_Loading", scaler));
			Build.Set(m, "_imgLoadingShadow", Build.Image("Img_LoadingShadow", scaler));
			return root;
		});
		Engine.Prefab("Pool/" + PoolType.GameToast, delegate
		{
			GameObject root = Canvas("GameToast");
			Transform scaler = root.transform.FindChild("Scaler");
			GameToast t = root.AddComponent<GameToast>();
			Build.Set(t, "m_text", Build.Text("Text", scaler, ""));
			Build.Set(t, "Title", Build.Text("Title", scaler, ""));
			Build.Set(t, "_chaseAlpha", root.AddComponent<CanvasGroup>());
			SkeletonAnimation hero = Build.Skeleton("Hero", scaler, "Hero");
			Build.Set(t, "_heroRender", hero.GetComponent<MeshRenderer>());
			Build.Set(t, "_HeroAnim", hero);
			return root;
		});
		Vals vals = ScriptableObject.CreateInstance<Vals>();
		vals._fxIceCrash = Engine.Prefab(null, delegate { return Build.Sprite("FxIceCrash", null).gameObject; });
		Engine.RegisterAsset("Vals", vals);
	}

	/// <summary>A canvas root with CanvasAdjust and its "Scaler" child.</summary>
	public static GameObject Canvas(string name)
	{
		GameObject root = Build.UI(name, null, typeof(Canvas), typeof(CanvasAdjust));
		Build.UI("Scaler", root.transform);
		return root;
	}

	/// <summary>A popup canvas: Scaler (CanvasGroup) / Scaler [/ Button_Close].</summary>
	public static GameObject Popup(string name, bool close)
	{
		GameObject root = Canvas(name);
		Transform outer = root.transform.FindChild("Scaler");
		outer.gameObject.AddComponent<CanvasGroup>();
		Transform inner = Build.UI("Scaler", outer).transform;
		if (close) Build.Image("Button_Close", inner);
		return root;
	}

	public static GameObject Camera()
	{
		GameObject cam = Build.Obj("Main Camera", null, typeof(Camera));
		cam.GetComponent<Camera>().orthographicSize = 960;
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<CameraAdjust>();
		return cam;
	}

	/// <summary>The LevelSounds object and the SoundsManager with its music and effect sources.</summary>
	public static void Sounds()
	{
		Build.Obj("LevelSounds", null, typeof(LevelSounds));
		GameObject sounds = Build.Obj("SoundsManager", null, typeof(SoundsManager));
		AudioSource music = Build.Obj("Musics", sounds.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		music.clip = Resources.Load<AudioClip>("Sounds/Musics/map_bg");
		music.loop = true;
		Build.Obj("Audios", sounds.transform, typeof(AudioSource));
	}

	/// <summary>The ScoreManager with its rating prefabs (combos 15+, 20+), the UI star and the victory star.</summary>
	public static void Score()
	{
		GameObject[] evaluates = new GameObject[5];
		string[] names = { "Evaluate 1", "Evaluate 2", "Evaluate 3", "UIStar", "VictoryStar" };
		for (int i = 0; i < names.Length; i++)
		{
			string name = names[i];
			string anim = i < 3 ? (i + 1) + "_dang" : null;
			evaluates[i] = Engine.Prefab(null, delegate
			{
				SkeletonAnimation s = Build.Skeleton(name, null, "Evaluate");
				s.gameObject.AddComponent<EvaluateAnim>();
				if (anim != null) s.AnimationName = anim;
				Build.Sprite("StarImg", s.transform).gameObject.SetActive(false);
				return s.gameObject;
			});
		}
		Build.Obj("ScoreManager", null, typeof(ScoreManager)).GetComponent<ScoreManager>().m_evaluates = evaluates;
	}
}
