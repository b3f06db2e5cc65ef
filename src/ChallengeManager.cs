using System.Collections;
using UnityEngine;

/// <summary>
/// Challenge start: LoadingManager sets challenge mode and calls LoadLevelSence once the overlay covers the screen.
/// </summary>
public class ChallengeManager : MonoBehaviour
{
    private AsyncOperation async;

    /// <summary>
    /// The map's challenge button: the loading overlay starts the challenge.
    /// </summary>
    public void OnButtonClick(GameObject go)
    {
        GameObject m_loading = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        m_loading.GetComponent<LoadingManager>().m_challengeManager = this;
        m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingChallenge, M_Functions.RandomLoading);
    }

    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence()
    {
        async = Application.LoadLevelAsync("LevelSence");
        yield return async;
    }
}
