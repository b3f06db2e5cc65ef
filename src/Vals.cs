using System;
using UnityEngine;
using CommonCode;

/// <summary>
/// Game settings asset ("Vals" under Resources); the field initialisers hold the settings' values.
/// </summary>
public class Vals : ScriptableObject {

	static Vals _default;

	/// <summary>The registered asset, or one with the default values.</summary>
	public static Vals Inst {
		get {
			Vals v = Resources.Load<Vals>("Vals");
			if (v != null)
				return v;
			if (_default == null)
				_default = CreateInstance<Vals>();
			return _default;
		}
	}

	/// <summary>Fail and victory popups closed since the last interstitial.</summary>
	public static int _playTimes = 0;
	public static int _menuClickTimes = 0;

	public bool _clearSave = false;
	public int _totalLevelCount = 40;
	public int _giftStartLevel = 6;

	// map layout
	public float _mapCloudDis = 800f;
	public float _mapCloudRandX = 120f;
	public float _mapScrollSpeed = 1.5f;
	public float _initStepOffect = 0f;
	public ValMinMax _mapImgScale = new ValMinMax(0.9f, 1.1f);
	public RefRes<GameObject> _lockClouds = new RefRes<GameObject>("Map/LockCloud");

	/// <summary>Scale of the scene while the loading overlay covers it.</summary>
	public float _changeSceneAniScale = 1.2f;
	public Rect _adIconRect = new Rect(20f, 300f, 160f, 160f);

	/// <summary>Star bands for the victory gift.</summary>
	public AdsGiftPack[] _adsGiftPacks = { new AdsGiftPack(10), new AdsGiftPack(15), new AdsGiftPack(20) };

	public GameObject _fxIceCrash;
	public Sprite[] _bookSpr = {
		Resources.Load<Sprite>("Stone/book_0"), Resources.Load<Sprite>("Stone/book_1"), Resources.Load<Sprite>("Stone/book_2")
	};

	public SndList _sndList = new SndList();

	[Serializable]
	public class SndList {
		public RefRes<AudioClip> _btnClick = new RefRes<AudioClip>("Sounds/btnClick");
		public RefRes<AudioClip> _sndAlien = new RefRes<AudioClip>("Sounds/sndAlien");
		public RefRes<AudioClip> _sndHammer = new RefRes<AudioClip>("Sounds/sndHammer");
		public RefRes<AudioClip> _sndMagicRod = new RefRes<AudioClip>("Sounds/sndMagicRod");
		public RefRes<AudioClip> _sndThrowGold = new RefRes<AudioClip>("Sounds/sndThrowGold");
		public RefRes<AudioClip> _uiLevelEnd = new RefRes<AudioClip>("Sounds/uiLevelEnd");
		public RefRes<AudioClip> _Voice_Haha = new RefRes<AudioClip>("Sounds/Voice_Haha");
		public RefRes<AudioClip> _Voice_OpenGift = new RefRes<AudioClip>("Sounds/Voice_OpenGift");
	}
}
