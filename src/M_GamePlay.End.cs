using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The end of a level: the harvest of the steps left, the victory popup (best score saved), the start popup after a loss.
/// </summary>
public partial class M_GamePlay {

	public GameObject m_PopupCanvas_Victory_Challenge;
	private Hero_HarvestManager m_harvestHero;

	/// <summary>The goal is met: the harvest hero comes in; its yuanjian event starts the harvest.</summary>
	public void PrepareHarvest()
	{
		stopHintAnimation();
		isReadyToHint = false;
		m_harvestHero = (Instantiate(m_harvestFx, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<Hero_HarvestManager>();
	}

	/// <summary>One round of the harvest on a still board: each step left makes an item a line special; these and
	/// the specials on the board go off; with none left the hero leaves.</summary>
	void HarvestStep()
	{
		List<Vector2> normals = new List<Vector2>(), specials = new List<Vector2>();
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (IsMovable(x, y)) (Im(x, y).IsSpecial ? specials : normals).Add(new Vector2(x, y));
		while (normals.Count > 0 && m_leveManager.UseHarvestStep()) {
			int k = Random.Range(0, normals.Count), x = (int)normals[k].x, y = (int)normals[k].y;
			CreateSpecial(x, y, Random.Range(0, 2) == 0 ? M_ItemType.FourMarch_Row : M_ItemType.FourMarch_Column, Im(x, y).m_Color);
			Destroy(Instantiate(m_LightningHarvest, m_transform.TransformPoint(CellPos(x, y)), Quaternion.identity), 0.3f);
			specials.Add(normals[k]);
			normals.RemoveAt(k);
		}
		if (specials.Count == 0) {
			isHarvest = false;
			m_leveManager.ResetRate();
			m_gameState = M_GameState.justWait;
			m_harvestHero.HarvestEnd();
			return;
		}
		ExplodeCells(specials, null);
		m_gameState = M_GameState.waitToCreateNew;
		waitTime = 0.1f;
	}

	public void StartPopupVictory()
	{
		m_gameState = M_GameState.levelComplete;
		int level = M_GameData.getMapLevel();
		if (m_leveManager.m_scoreInLevel > ScoreManager.Instance.GetScore(level))
			ScoreManager.Instance.SetScore(level, m_leveManager.m_scoreInLevel);
		Instantiate(M_GameData.isChallengeMod ? m_PopupCanvas_Victory_Challenge : m_PopupCanvas_Victory, Vector2.zero, Quaternion.identity);
	}

	public void OpenPopupStart()
	{
		GameObject popup = Instantiate(m_PopupCanvas_Start, Vector2.zero, Quaternion.identity) as GameObject;
		popup.GetComponent<PopupManager>().InitLevel(M_GameData.getMapLevel());
	}
}
