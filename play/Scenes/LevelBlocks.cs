// The level's block prefabs (M_GamePlay.m_Blocks) after the stone and the book: the pieces StoneManager plays,
// then the bomb box and the cookie clown.
using UnityEngine;

public static class LevelBlocks
{
	public static GameObject[] With(GameObject stone, GameObject book)
	{
		return new[] {
			stone, book,
			Piece("SantaGift", M_ItemType.SantaGift, M_ItemColor.Color_Null),
			Piece("DeriveBox", M_ItemType.DeriveBox, M_ItemColor.Color_DeriveBox),
			Piece("PearlShell", M_ItemType.PearlShell, M_ItemColor.Color_PearlShell),
			Piece("Hen", M_ItemType.Item_Hen, M_ItemColor.Color_Item_Hen),
			Piece("IceCream", M_ItemType.IceCream, M_ItemColor.Color_IceCream),
			LevelScene.Item("BombBox", M_ItemType.BombBox, M_ItemColor.Color_Null),
			LevelScene.Item("CookieClown", M_ItemType.CookieClown, M_ItemColor.Color_CookieClown),
		};
	}

	/// <summary>A piece with its ItemManager and StoneManager, and the skeleton "Item" named after it.</summary>
	static GameObject Piece(string name, M_ItemType type, M_ItemColor color)
	{
		return Engine.Prefab(null, delegate
		{
			GameObject root = Build.Obj(name, null, typeof(ItemManager));
			ItemManager im = root.GetComponent<ItemManager>();
			im.ItemType = type;
			im.m_Color = color;
			root.AddComponent<StoneManager>().m_itemManager = im;
			Build.Skeleton("Item", root.transform, name);
			return root;
		});
	}
}
