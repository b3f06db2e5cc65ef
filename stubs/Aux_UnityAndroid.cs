// Stand-in for the platform bridge (ads, analytics, sign-in): calls are printed; nothing is shown, bought or signed in.
using System;
using UnityEngine;

public class Aux_UnityAndroid
{
	public enum eUmengLevelState { Win, Fail }

	public static Aux_UnityAndroid Inst { get { return Glb<Aux_UnityAndroid>.Inst; } }

	public bool Is4Ios { get { return false; } }

	static void Say(string kind, string method, params object[] args)
	{
		Engine.Out.WriteLine(kind + ": " + method + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
	}

	public void umengEvent_Count(string eventId) { Say("analytics", "umengEvent_Count", eventId); }
	public void umengLevel(int level, eUmengLevelState levelState) { Say("analytics", "umengLevel", level, levelState); }

	public void showAdBanner(bool show, bool top) { Say("ad", "showAdBanner", show, top); }
	public bool showAdIcon(bool show, int w, int h, int x, int y) { Say("ad", "showAdIcon", show, w, h, x, y); return false; }
	public void showAdNative(int w, int h, int x, int y) { Say("ad", "showAdNative", w, h, x, y); }
	public void hideAdNative() { Say("ad", "hideAdNative"); }

	public void showAdInter(string place, Action callback)
	{
		Say("ad", "showAdInter", place);
		if (callback != null) callback();
	}

	public bool hasAdVideo(bool load) { return true; }

	// The rewarded video counts as watched at once.
	public void showAdVideo(Action onClose, Action onReward)
	{
		Say("ad", "showAdVideo");
		if (onReward != null) onReward();
		if (onClose != null) onClose();
	}

	// Nobody is signed in.
	public Sprite GetPlayerFacebookPic() { return null; }
}
