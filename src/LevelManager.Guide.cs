using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guide of a guided level: its text shows, and only the guide cell may be touched until it is.
/// </summary>
public partial class LevelManager {

	public Text m_GuideText;

	public void StartGuide()
	{
		if (m_GuidePos == M_Functions.Pos_Unavailable) return;
		isGuiding = true;
		m_GuideText.text = LanguageManager.GetInstance().GetGuideText(M_GameData.getMapLevel(), 1);
		m_GuideText.gameObject.SetActive(true);
	}

	/// <summary>While guiding only the guide cell may be touched; touching it ends the guide.</summary>
	public bool CheckGuidePos(Vector3 worldPos)
	{
		M_GamePlay gp = M_GamePlay.Instance;
		Vector3 local = worldPos - gp.transform.position;
		bool isIn = Mathf.RoundToInt(local.x / gp.UnitScale) + 4 == (int)m_GuidePos.x && Mathf.RoundToInt(local.y / gp.UnitScale) + 4 == (int)m_GuidePos.y;
		if (isIn) {
			isGuiding = false;
			if (m_GuideText != null) m_GuideText.gameObject.SetActive(false);
		}
		return isIn;
	}
}
