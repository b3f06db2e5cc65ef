/*
 * Serializable cloud settings for a map style: two cloud object arrays, an x-offset range and a
 * fade colour.
 */
using UnityEngine;

[System.Serializable]
public class MapStyle
{
    public GameObject[] _bgCloudPfbs;
    public GameObject[] _exCloudPfbs;
    public ValMinMax _exOffsetX;
    /// <summary>
    /// 云的颜色，alpha值代表通透度
    /// </summary>
    public Color _cloudFadeColor;
}
