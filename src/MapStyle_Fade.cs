/*
 * Fades one map section's background and curtain graphics as a scroll position crosses the
 * half-open range [from, to). In the first half of MapsManager.rChangeDis both graphics are raised
 * to the front and fade in together; in the last half the background stays opaque while the
 * curtain fades out; between them both stay opaque.
 */
using UnityEngine;
using UnityEngine.UI;
	
[System.Serializable]
public class MapStyle_Fade 
{
	private Graphic _bg;
	private Graphic _curtain;
	private float _from;
	private float _to;

    private float _fadeInEnd;
    private float _fadeOutStart;

    private Color _bgColor = new Color(1, 1, 1, 1);
    private Color _curtainColor = new Color(1, 1, 1, 1);

	public MapStyle_Fade(Graphic bg, Graphic curtain,float from, float to)
	{
		_bg = bg;
		_curtain = curtain;
		_from = from;
		_to = to;
        
        // Example: from 100, to 300, rChangeDis 40 gives fade-in ending at 120 and fade-out
        // starting at 280.
        _fadeInEnd = _from + MapsManager.rChangeDis*0.5f;
        _fadeOutStart = _to - MapsManager.rChangeDis * 0.5f;
	}
    public float rBorder
    {
        get
        {
            return _fadeOutStart;
        }
    }
	public bool isActive(float scrollY)
	{
		if (scrollY < _from || scrollY >= _to) 
		{
			return false;
		}
		
		return true;
	}
	public Graphic rBg
	{
		get
		{
			return _bg;
		}
	}
	public Graphic rCurtain
	{
		get
		{
			return _curtain;
		}
	}
    public void update(float scrollY)
		    {
			if(!isActive(scrollY))
			{
				return;
			}
            float t = 0;
            if (scrollY < _fadeInEnd)
			{
                t = (scrollY- _from)/(MapsManager.rChangeDis * 0.5f);
				_bg.transform.SetAsLastSibling();
				// The curtain is raised after the background so it draws above it.
				_curtain.transform.SetAsLastSibling();
                _bgColor.a = t;
                _curtainColor.a = t;
                _bg.color = _bgColor;
                _curtain.color = _curtainColor;
			}
            else if (scrollY > _fadeOutStart)
			{

                _bgColor.a = 1;
                // Example: fade-out start 280, rChangeDis 40, scrollY 290 gives alpha 1 - 10/20 =
                // 0.5.
                _curtainColor.a = 1-(scrollY - _fadeOutStart)/(MapsManager.rChangeDis * 0.5f);
                _bg.color = _bgColor;
                _curtain.color = _curtainColor;
			}
            else
            {
                _bgColor.a = 1;
                _curtainColor.a = 1;
                _bg.color = _bgColor;
                _curtain.color = _curtainColor;
            }
        }
}
