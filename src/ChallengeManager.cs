using System.Collections;
using UnityEngine;

/// <summary>
/// Challenge start: LoadingManager sets challenge mode and calls LoadLevelSence once the overlay covers the screen.
/// </summary>
public class ChallengeManager : MonoBehaviour
{
    private AsyncOperation async;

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
