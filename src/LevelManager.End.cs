using UnityEngine;

/// <summary>
/// The end of the level: the harvest of the steps left, and the revive that gives play more steps.
/// </summary>
public partial class LevelManager {

	public void StartPrepareHarvest()
	{
		isLevelEnd = true;
		M_GamePlay.Instance.PrepareHarvest();
	}

	/// <summary>Takes a step left for the harvest; false when none is left.</summary>
	public bool UseHarvestStep()
	{
		if (m_steps <= 0) return false;
		m_steps--;
		RefreshHead();
		return true;
	}

	/// <summary>The rewarded video's steps: the lost level goes on.</summary>
	public void Revive(int steps)
	{
		m_steps += steps;
		ReviveTime++;
		isGameOver = false;
		isLevelEnd = false;
		RefreshHead();
	}
}
