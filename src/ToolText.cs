/*
 * Records its starting local position as ActivePos and hides itself at Start; MoveIn returns at
 * once once isActive is set.
 */
using CommonCode;
using UnityEngine;
using DG.Tweening;

public class ToolText : MonoBehaviour
{
    private Vector2 ActivePos;

    bool isActive;

    Transform m_transform;

    void Start()
    {
        m_transform = transform;
        ActivePos = m_transform.localPosition;
        gameObject.SetActive(false);
    }

    void Update()
    {

    }

    public void MoveIn()
    {
        if (isActive) return;
    }
}
