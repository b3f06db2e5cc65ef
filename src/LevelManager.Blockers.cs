using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Level data of the pieces no floor state names: "pieces" [x, y, M_ItemType, power] (bomb boxes, cookie clowns)
/// and "grow" [x, y] (the grow mode's floors).
/// </summary>
public partial class LevelManager {

	[HideInInspector] public List<int[]> m_Pieces = new List<int[]>();
	[HideInInspector] public List<Vector2> m_GrowCells = new List<Vector2>();

	void LoadPieces(JsonData d)
	{
		if (d.ContainsKey("pieces"))
			for (int i = 0; i < d["pieces"].Count; i++) {
				JsonData p = d["pieces"][i];
				m_Pieces.Add(new int[] { (int)p[0], (int)p[1], (int)p[2], p.Count > 3 ? (int)p[3] : 1 });
			}
		if (d.ContainsKey("grow"))
			for (int i = 0; i < d["grow"].Count; i++)
				m_GrowCells.Add(new Vector2((int)d["grow"][i][0], (int)d["grow"][i][1]));
	}
}
