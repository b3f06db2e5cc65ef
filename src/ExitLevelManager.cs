using System.Collections;
using UnityEngine;

/// <summary>
/// Leaving a level: LoadingManager calls LoadLevelSence once the overlay covers the screen, and the map opens.
/// </summary>
public class ExitLevelManager : MonoBehaviour
{
    private AsyncOperation async;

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
