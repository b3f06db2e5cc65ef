/*
 * Keeps per-level scores in PlayerPrefs under "Score" plus the level number, and counts combos
 * during play. evaluateCombos turns the combo count into a praise effect and a voice line. It also
 * spawns star effects from fixed slots of m_evaluates, which therefore needs at least five
 * prefabs. Other scripts reach it through the static Instance that Awake sets.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can use it from their Start on; a later ScoreManager replaces
    /// it.
    /// </summary>
    public static ScoreManager Instance = null;

    /// <summary>
    /// Slots 0 and 1 are the combo praises, 3 the UI star and 4 the victory star.
    /// </summary>
    public GameObject[] m_evaluates;

    private int[] scores;

    private string scoreHead = "Score";

    private int LevelCount = 200;

    private int Combos;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        scores = new int[LevelCount];
        InitScores();
    }

    void InitScores()
    {
        for (int i = 0; i < LevelCount; ++i)
        {
            // Loads keys "Score0" to "Score199", with 0 for levels never saved.
            scores[i] = PlayerPrefs.GetInt(scoreHead + i, 0);
        }
    }

    public void SetScore(int Level, int Score)
    {
        // Level 7 writes key "Score7" straight to PlayerPrefs, which GetScore reads back.
        PlayerPrefs.SetInt(scoreHead + Level, Score);
    }

    public int GetScore(int Level)
    {
        return PlayerPrefs.GetInt(scoreHead + Level, 0);
    }

    public void resetCombos()
    {
        Combos = 0;
    }

    public void addCombos()
    {
        Combos++;
    }

    public void evaluateCombos()
    {
        // Fewer than 15 combos spawn nothing and play no voice.
        if (Combos >= 15)
        {
            int m_type = 0;
            if (Combos >= 20)
            {
                m_type = 2;
            }
            else if (Combos >= 15)
            {
                m_type = 1;
            }

            // Combos 17 gives m_type 1, prefab m_evaluates[0] and voice name Voice_Judge + "1";
            // Combos 25 gives m_type 2 and m_evaluates[1].
            Instantiate(m_evaluates[m_type-1], new Vector2(0, 300), Quaternion.identity);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Judge + m_type);
        }
    }

    public GameObject LightingAUIStar(Vector2 m_pos, Quaternion m_rot)
    {
        return Instantiate(m_evaluates[3], m_pos, m_rot) as GameObject;
    }

    public GameObject LightingAVictoryStar(Vector2 m_pos, Quaternion m_rot)
    {
        return Instantiate(m_evaluates[4], m_pos, m_rot) as GameObject;
    }
}
