using System;

/// <summary>
/// Victory gift pack: _level is the number of stars in its band.
/// </summary>
[Serializable]
public class AdsGiftPack {
	public int _level;

	public AdsGiftPack() { }
	public AdsGiftPack(int level) { _level = level; }
}
