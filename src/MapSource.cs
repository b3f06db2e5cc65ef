/*
 * Exposes the map's sprite sets and loading canvas through the static Instance, which each Awake
 * overwrites.
 */
using UnityEngine;

public class MapSource : MonoBehaviour
{
    public static MapSource Instance = null;

    /// <summary>
    /// 地图关卡头像设置 需要按顺序来
    /// </summary>
    [HideInInspector]
    public Sprite[] HeadImgs = new Sprite[1000];

    /// <summary>
    /// 各种Sprite的集合
    /// </summary>
    public Sprite[] m_collections;

    public GameObject m_LoadingCanvas;

    private void Awake()
    {
        Instance = this;
    }
}
