/*
 * Fills the level header from a LevelManager: Refresh writes the map level, score, step count and
 * goals into the texts, then lights each star the score has newly reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// The level's head: level, score, steps and goals, and the stars the score has lit.
/// </summary>
public class UIHeadManager : MonoBehaviour {

	[SerializeField] private Text m_LevelText;
	[SerializeField] private Text m_ScoreText;
	[SerializeField] private Text m_StepsText;
	[SerializeField] private Text m_GoalsText;
	[SerializeField] private Transform[] m_StarPoses;

	/// <summary>
	/// Stars lit so far, from 0 to 3. Refresh only ever raises it, so each star lights once.
	/// </summary>
	[HideInInspector]
	public int lightStar;

	public void Refresh(LevelManager level)
	{
		m_LevelText.text = M_GameData.getMapLevel().ToString();
		m_ScoreText.text = level.m_scoreInLevel.ToString();
		m_StepsText.text = level.getSteps().ToString();
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < level.m_Collections.Length; i++)
			sb.Append(i > 0 ? "  " : "").Append(level.m_Collections[i]).Append(' ').Append(level.m_CollectCounts[i]);
		// Goals show as "collection count" pairs separated by two spaces. With no collection
		// goals, the first star's score is shown instead.
		m_GoalsText.text = sb.Length > 0 ? sb.ToString() : level.m_stars[0].ToString();
		//分数达到新的星
		while (lightStar < 3 && level.m_scoreInLevel >= level.m_stars[lightStar]) {
			ScoreManager.Instance.LightingAUIStar(m_StarPoses[lightStar].position, Quaternion.identity);
			lightStar++;
		}
	}
}
