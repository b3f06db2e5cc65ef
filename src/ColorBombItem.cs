/// <summary>
/// A colour bomb on the board (M_GamePlay keeps a list of them).
/// </summary>
public class ColorBombItem {
}
