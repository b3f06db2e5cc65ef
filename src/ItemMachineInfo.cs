/// <summary>
/// One item machine of the level (M_GamePlay keeps a list of them).
/// </summary>
public class ItemMachineInfo {
}
