using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The challenge victory's level marker: shows the level won, shakes the winner on "dou" and moves
/// it on to the next level on "tiao".
/// </summary>
public class Level_ChallengeManager : MonoBehaviour
{
    [SerializeField]
    private Text _textLevel;
    [SerializeField]
    private Transform _winner;

    private int m_level;

    public void initLevel(int level)
    {
        m_level = level;
        _textLevel.text = m_level.ToString();
    }

    public void WinnerDance()
    {
        _winner.DOShakeScale(0.5f, 0.2f, 10, 90f, true);
    }

    public void WinnerChange()
    {
        m_level++;
        _textLevel.text = m_level.ToString();
    }
}
