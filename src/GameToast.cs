/*
 * Shows a notice with a localized title and the given message, and fades the hero mesh in step
 * with a CanvasGroup. SetText fills the texts and starts a coroutine that copies the group's alpha
 * into the material's "_cColor" every frame while the component runs. ui_destroy removes the whole
 * toast.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class GameToast : MonoBehaviour {

	[SerializeField]Text m_text;
	[SerializeField]Text Title;
	
    [SerializeField]
	CanvasGroup _chaseAlpha;
    [SerializeField]
    MeshRenderer _heroRender;

	[SerializeField]
    SkeletonAnimation _HeroAnim;

	public void SetText(string text)
	{
		Common_Expand.SetFont(this);

		Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Notice);

        _heroRender.gameObject.SetActive(false);
        m_text.text = text;

        _heroRender.material.SetColor("_cColor", Color.white);
        StartCoroutine(coHeroColor(_chaseAlpha));

	}

    IEnumerator coHeroColor(CanvasGroup graph)
    {
        yield return null;

        _heroRender.gameObject.SetActive(true);
        _heroRender.material.SetColor("_cColor", Color.clear);

        Color _col = Color.white;
        while (true)
        {
            // Every channel takes the group alpha, so an alpha of 0.5 gives the color (0.5, 0.5,
            // 0.5, 0.5), which dims and fades the hero together.
            float __alpha = graph.alpha;
            _col.r = __alpha;
            _col.g = __alpha;
            _col.b = __alpha;
            _col.a = __alpha;
            _heroRender.material.SetColor("_cColor", _col);
            yield return null;
        }
    }
    public void ui_destroy()
    {
        Destroy(gameObject);
    }
}
