using System.Collections;
using UnityEngine;

/// <summary>
/// Title scene: covers the screen with the loading overlay and goes on to the map.
/// </summary>
public class TilteManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_LoadingCanvas = null;

    private AsyncOperation async;

    private void Start()
    {
        GameObject m_loading = Instantiate(m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        m_loading.GetComponent<LoadingManager>().m_titleManager = this;
        m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingTitle, M_Functions.RandomLoading);
    }

    /// <summary>
    /// Called by LoadingManager once the overlay covers the screen.
    /// </summary>
    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence()
    {
        async = Application.LoadLevelAsync("MapSence");
        yield return async;
    }
}
