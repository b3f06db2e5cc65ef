/// <summary>
/// A macaroon soul item's cell, recorded each round by M_GamePlay.
/// </summary>
public class MacaroonItem {
}
