/*
 * Shows or hides one blood pip: the child "full" Image is hidden when blood is lost and shown
 * again when it is refilled. damageIt and fillBlood only set isDamaged and spawn a pooled effect,
 * passing this manager to it. _DoDamage and _DoFill are what actually toggle the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodManager : MonoBehaviour {

    public bool isDamaged = false;
    public Sprite m_skillBloodSprite;

    Image Ring;
    Image m_Blood;

    void Start () {
	
        // Cached here. _DoDamage looks it up again if it is still null, so it also works when
        // called before Start.
        m_Blood = transform.FindChild("full").GetComponent<Image>();

        // Shrinks the pip to 85% of its authored size.
        transform.localScale = Vector2.one * 0.85f;
	}

    void Update () {
	
	}

    public void SetSkillBlood(bool isSkillBlood)
    {
        // The root Image is visible only for skill blood. The "full" sprite is swapped only when
        // the flag is true, and a false call does not restore the old sprite.
        GetComponent<Image>().enabled = isSkillBlood;
        if(isSkillBlood)
        {
            transform.FindChild("full").GetComponent<Image>().sprite = m_skillBloodSprite;
        }
    }

    /// <summary>
    /// 扣一点血
    /// </summary>
    public void damageIt()
    {
        isDamaged = true;

        var bloodEx = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, transform.position, Quaternion.identity).gameObject;
        bloodEx.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.Boss_LossBlood,this);
        // Sorting order 300 draws the effect in front of renderers with a lower order.
        bloodEx.GetComponent<MeshRenderer>().sortingOrder = 300;
    }

    public void _DoDamage()
    {
        if (m_Blood == null)
        {
            m_Blood = transform.FindChild("full").GetComponent<Image>();
        }

        // Only the "full" child image is hidden; the pip object and its root Image stay.
        m_Blood.enabled = false;
       
    }

    /// <summary>
    /// 补满血
    /// </summary>
    public void fillBlood()
    {
        isDamaged = false;

        var bloodEx = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, transform.position, Quaternion.identity).gameObject;
        bloodEx.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.Boss_AddBlood,this);
        bloodEx.GetComponent<MeshRenderer>().sortingOrder = 300;
    }

    public void _DoFill()
    {
        // Has no null check, unlike _DoDamage, so m_Blood must already be set by Start or by an
        // earlier _DoDamage call.
        m_Blood.enabled = true;
    }
}
