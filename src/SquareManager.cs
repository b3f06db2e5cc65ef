/*
 * Holds one board cell's state in two layers. The upper state sets the movement flags isEmpty,
 * isBlocked, CanMove and isLock. The bottom state picks the lower sprite and sets isFrozen. The
 * clean methods and boss helpers all route through setState_Upper, so the flags always match the
 * stored state. cleanBlock and cleanLock step layered states down one level per call. FloorShine
 * and MultyCreateShine tint the floor sprite with DOTween and ease back to FloorColors[0].
 */
using UnityEngine;
using DG.Tweening;

public class SquareManager : MonoBehaviour {
	
	public GameObject[] m_Blocks;
	public Sprite[] m_lowerSprites;
	
	private Transform m_transform;
	public SpriteRenderer m_upperSpriteRender;
	
	public SpriteRenderer m_lowerSpriteRender;
	public SpriteRenderer m_lowerSpriteRender2;
	
	public M_SquareState SquareState=M_SquareState.Normal;
	public M_SquareState SquareState_Down=M_SquareState.Normal;

	public bool isEmpty=false;
	public bool isLock=false;
	public bool isBlocked=false;
	public bool CanPass=false;
	public bool CanMove=true;
	public bool isFrozen=false;

	public bool isBossHurtPosition=false;
	public bool isBossPosition=false;
	
	// modgrow
	public bool isModGrow;
	
	/// <summary>
	/// Index 0 is the resting tint that both shine tweens return to. FloorShine reads indices up to
	/// 8, and MultyCreateShine reads index 3.
	/// </summary>
	[SerializeField]
	private Color[]		FloorColors;
	[SerializeField]
	private Material	m_origMaterial;
	[SerializeField]
	private SpriteRenderer m_floorSprite;

	// Use this for initialization
	void Start () {
		// Forces unit scale and fetches the Upper and Lower renderers from children, replacing any
		// inspector values. m_lowerSpriteRender2 keeps its inspector reference.
		m_transform=transform;
		m_transform.localScale=new Vector3(1f, 1f, 1f);
		m_upperSpriteRender=m_transform.FindChild("Upper").GetComponent<SpriteRenderer>();
		m_lowerSpriteRender=m_transform.FindChild("Lower").GetComponent<SpriteRenderer>();
		
		
	}
	
	public void setState(M_SquareState newState,M_SquareState newState_Bottom)
	{
		setState_Upper(newState);
		setState_Bottom(newState_Bottom);
	}
	
	public void setState_Bottom(M_SquareState newState)
	{
		SquareState_Down=newState;
		// Bottom values of 100 or more are stored but change no sprite or flag.
		if((int)SquareState_Down>=100)
		{
			return;
		}
		switch(SquareState_Down)
		{
		
		// Frozen1 to Frozen4 use lower sprites 0 to 3 and mark the cell frozen.
		case M_SquareState.Frozen1:
			m_lowerSpriteRender.enabled=true;
            m_lowerSpriteRender.sprite = m_lowerSprites[0];
			m_lowerSpriteRender2.enabled=false;
			isFrozen=true;
			break;
		
		case M_SquareState.Frozen2:
			m_lowerSpriteRender.enabled=true;
			m_lowerSpriteRender.sprite = m_lowerSprites[1];
			m_lowerSpriteRender2.enabled=false;
			isFrozen=true;
			break;
		case M_SquareState.Frozen3:
			m_lowerSpriteRender.enabled=true;
            m_lowerSpriteRender.sprite = m_lowerSprites[2];
			m_lowerSpriteRender2.enabled=false;
			isFrozen=true;
			break;
		case M_SquareState.Frozen4:
			m_lowerSpriteRender.enabled=true;
            m_lowerSpriteRender.sprite = m_lowerSprites[3];
			m_lowerSpriteRender2.enabled=false;
			isFrozen=true;
			break;
		case M_SquareState.Cookie1:
			m_lowerSpriteRender.enabled=true;
            m_lowerSpriteRender.sprite = m_lowerSprites[6];
			// Cookie states reset the lower sprite's scale to one; the other cases leave the scale
			// as it is.
			m_lowerSpriteRender.transform.localScale=Vector3.one;
			m_lowerSpriteRender2.enabled=false;
			isFrozen=true;
			break;
		
		case M_SquareState.Cookie2:
			m_lowerSpriteRender.enabled=true;
            m_lowerSpriteRender.sprite =m_lowerSprites[7];
            m_lowerSpriteRender.transform.localScale = Vector3.one;
			m_lowerSpriteRender2.enabled=false;
			isFrozen=true;
			break;
		// MagicGrass shows sprite 5 but leaves the cell unfrozen.
		case M_SquareState.MagicGrass:
			m_lowerSpriteRender.enabled=true;
            m_lowerSpriteRender.sprite =m_lowerSprites[5];
			m_lowerSpriteRender2.enabled=false;
			isFrozen=false;
			break;
		
		// ScorchedPlace switches to the second lower renderer and makes the cell walkable, leaving
		// isFrozen unchanged.
		case M_SquareState.ScorchedPlace:
			m_lowerSpriteRender.enabled=false;
			m_lowerSpriteRender2.enabled=true;
			isEmpty=false;
			isBlocked=false;
			CanMove=true;
			isLock=false;
			
			break;
			
			
		default:
			// Any other bottom state is normalized to Normal with both lower renderers hidden.
			SquareState_Down=M_SquareState.Normal;
			m_lowerSpriteRender.enabled=false;
			m_lowerSpriteRender2.enabled=false;
			isFrozen=false;
			break;
		}
	}
	public void setState_Upper(M_SquareState newState)
	{
		// Every upper change clears CanPass, so SetSquareCanPass must be called again afterwards.
		CanPass=false;
		// ItemNull is stored as Normal.
		if(newState==M_SquareState.ItemNull)
		{
			SquareState=M_SquareState.Normal;
		}
		else
			SquareState=newState;
		
		// States of 100 or more deactivate the cell and make it empty and immovable, while isLock
		// keeps its old value.
		if((int)SquareState>=100)
		{
			gameObject.SetActive(false);
			isEmpty=true;
			isBlocked=true;
			CanMove=false;
		}
		else
		{
			gameObject.SetActive(true);
			switch(SquareState)
			{
			
			case M_SquareState.Normal:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=false;
				CanMove=true;
				isLock=false;
				break;
				
				
			// Lock levels block movement and set isLock, and cleanLock steps them down.
			case M_SquareState.Lock1:
				m_upperSpriteRender.enabled=false;
				
		
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=true;
				
				break;
				
				
			case M_SquareState.Lock2:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=true;
				
				break;
				
				
			case M_SquareState.Lock3:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=true;
				
				break;
				
				
			// Empty deactivates the GameObject like the out-of-range states, but also clears
			// isLock.
			case M_SquareState.Empty:
				gameObject.SetActive(false);
				isEmpty=true;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
				

				
			// Blocks, Book2 and Book3, and the item states all block movement without a lock.
			case M_SquareState.Block1:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
				
			case M_SquareState.Block2:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				
				break;
				
			case M_SquareState.Block3:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				
				break;
			
			
			// A Boss cell stays walkable. BossBlock is the blocking variant that setBossPosition
			// applies.
			case M_SquareState.Boss:
				m_upperSpriteRender.enabled=false;

				isEmpty=false;
				isBlocked=false;
				CanMove=true;
				isLock=false;
				
				break;
				
			case M_SquareState.BossBlock:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
			
			case M_SquareState.Book1:
				// Re-enters with Normal, so the stored state ends up Normal rather than Book1.
				setState_Upper(M_SquareState.Normal);
				break;
				
			case M_SquareState.Book2:
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
				
			case M_SquareState.Book3:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
				
			case M_SquareState.SantaGift:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
			case M_SquareState.ColorBomb:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
			case M_SquareState.CookieDog:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
			case M_SquareState.Macaroon:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
				
			case M_SquareState.PearlShell:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
				
			case M_SquareState.Item_Hen:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
			
			case M_SquareState.IceCream:
				m_upperSpriteRender.enabled=false;
				
				
				isEmpty=false;
				isBlocked=true;
				CanMove=false;
				isLock=false;
				break;
				
			// Unknown states below 100 fall back to Normal.
			default:
				
				SquareState=M_SquareState.Normal;
				m_upperSpriteRender.enabled=false;
				isEmpty=false;
				isBlocked=false;
				CanMove=true;
				isLock=false;
				break;
			}
		}
		
	}
	
	public void SetSquareCanPass(){
		// Stays set only until the next setState_Upper.
		CanPass=true;
	}
	
	public void setBossPosition()
	{
		isBossPosition=true;
		if(SquareState==M_SquareState.Lock1)
		{
			// FindChild returns null when the lock child is absent. .gameObject then throws, and
			// the empty catch skips the destroy.
			try{GameObject.Destroy(transform.FindChild("Lock(Clone)").gameObject);}		catch{}
		}
		// The cell then blocks movement until resetBossPosition runs.
		setState_Upper(M_SquareState.BossBlock);
	}
	public void resetBossPosition()
	{
		// Only marked cells are reset, and they return to Normal whatever state they had before.
		if(isBossPosition)
		{
			Debug.Log("reset a boss pos:"+transform.localPosition);
			isBossPosition=false;
			setState_Upper(M_SquareState.Normal);

		}
	}
	public void setBossHurtPosition()
	{
		
		// Sets only a flag; nothing here changes visuals or movement.
		isBossHurtPosition=true;
	}
	public void resetBossHurtPosition()
	{
		if(isBossHurtPosition){
			
			
			isBossHurtPosition=false;
		}
	}
	
	public void setPositionZ(int n){
		Vector3 pos=m_upperSpriteRender.transform.localPosition;
		// Depth is offset from -9, e.g. n = 2 gives z = -7.
		pos.z=-9+n;
		m_upperSpriteRender.transform.localPosition=pos;
	}
	
	public void cleanBlock(){
		// Each call removes one layer. Block3 needs three calls to reach Normal. Book3 needs two,
		// because Book2 goes straight to Normal. Book1 and PearlShell clear in one call, and other
		// states are left unchanged.
		switch(SquareState)
		{
			case M_SquareState.Block3:
				setState_Upper(M_SquareState.Block2);
			break;
			
			case M_SquareState.Block2:
				setState_Upper(M_SquareState.Block1);
			break;
			
			case M_SquareState.Block1:
				setState_Upper(M_SquareState.Normal);
			break;
		
			case M_SquareState.Book3:
				setState_Upper(M_SquareState.Book2);
			break;
			
			case M_SquareState.Book2:
				setState_Upper(M_SquareState.Normal);
			break;
			
			case M_SquareState.Book1:
				setState_Upper(M_SquareState.Normal);
			break;
		case M_SquareState.PearlShell:
               setState_Upper(M_SquareState.Normal);
			break;
		
			default:
			break;
		}
	}
	
	public void cleanLock()
	{
		// Steps from Lock3 to Lock2 to Lock1 to Normal, one level per call.
		switch(SquareState)
		{
			case M_SquareState.Lock3:
				setState_Upper(M_SquareState.Lock2);
			break;
			
			case M_SquareState.Lock2:
				setState_Upper(M_SquareState.Lock1);
			break;
			
			case M_SquareState.Lock1:
				setState_Upper(M_SquareState.Normal);
			break;
			default:
			break;
		}
	}
	
	
	
	
	public void setModGrow()
	{
		isModGrow=true;
		// Shows the lower renderer with whatever sprite it last had.
		m_lowerSpriteRender.enabled=true;
	}
	
	

	//--------------------------------------------
	public void FloorShine( M_ItemColor index )
	{
		int selectedIndex = (int)index;

		// Index 12 is read as 8, so passing 12 tints with FloorColors[8].
		if ( selectedIndex == 12 )
			selectedIndex = 8;

		// Indices still above 8 log an error before the lookup.
		if ( selectedIndex > 8 )
			Debug.LogError("没找到颜色！");
		// Tints to the chosen color over 0.1 seconds, then back to FloorColors[0] over another 0.1
		// seconds.
		m_floorSprite.DOColor(FloorColors[selectedIndex], 0.1f).SetEase(Ease.OutCubic).OnComplete(delegate() {
			m_floorSprite.DOColor(FloorColors[0], 0.1f).SetEase(Ease.InCubic);

		});
	}

	//--------------------------------------------
	public void MultyCreateShine()
	{
		Color __colorTo = FloorColors[3];
		// Float Random.Range includes both ends, so alpha is scaled by 0.3 to 1.2, e.g. an alpha
		// of 0.8 becomes 0.96 at the top of the range.
		__colorTo.a *= Random.Range(0.3f, 1.2f);

		// The flash lasts 0.05 to 0.15 seconds, then fades back to FloorColors[0] over 0.8
		// seconds.
		m_floorSprite.DOColor(__colorTo, 0.1f * Random.Range(0.5f, 1.5f)).SetEase(Ease.InCubic).OnComplete(delegate() {
			m_floorSprite.DOColor(FloorColors[0], 0.8f).SetEase(Ease.OutCubic);
		});

	}


}
