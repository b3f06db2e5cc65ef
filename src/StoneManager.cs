/*
 * Controls one board block whose child "Item" carries a Spine animation. SetStone must run first:
 * it finds that animation, hooks the handlers, and sets up the block from its M_SquareState. That
 * state can be a book tier, a derive box, a pearl shell, a hen, an ice cream or a plain stone in
 * three sizes. ClearBlock is the hit entry point and branches on the item type. The End handler
 * chains clips or destroys the block, and the Event handler forwards to MoveEffectManager,
 * M_GamePlay and LevelManager. Update clears isBlockChange every frame, so gift and derive boxes
 * react to at most one hit per frame.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 管理石头
/// block
/// </summary>
public class StoneManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in SetStone and null before it; OnDestroy guards its unsubscribe with a try block.
    /// </summary>
    SkeletonAnimation m_animation;

    /// <summary>
    /// 管理砖块的行为
    /// </summary>
    public ItemManager m_itemManager;

    /// <summary>
    /// 碎裂后变成的png
    /// </summary>
    public Sprite[] m_sprites;

    /// <summary>
    /// Next Spine track for gift clips, raised after each use, so every gift clip goes on a fresh
    /// track. For example, the first gift hit plays on track 1 and Index becomes 2.
    /// </summary>
    private int Index = 1;

    /// <summary>
    /// 珍珠壳开壳步骤
    /// </summary>
    bool isShellOpenStep;
    /// <summary>
    /// 珍珠壳是否是开壳的
    /// </summary>
    bool isShellOpen;
    /// <summary>
    /// 珍珠壳是否收走珍珠
    /// </summary>
    public bool isPearlCollected;
    /// <summary>
    /// 是否是书块
    /// </summary>
    bool isBook;

    /// <summary>
    /// Hits left on a book: Book1 gives 0, Book2 gives 1, Book3 gives 2. It drops after every book
    /// hit, so once below 0 no case in ClearBlock matches.
    /// </summary>
    public int BookPower;

    /// <summary>
    /// 是否是爆炸块
    /// </summary>
    bool isDerived;

    /// <summary>
    /// 是否要变颜色
    /// </summary>
    bool isBlockChange;

    bool isOpenGift;

    /// <summary>
    /// 礼物收集次数
    /// </summary>
    int SantaGiftCollect = 1;

    LevelManager m_levelManager;

    GameObject m_item;
    GameObject m_image;
    SpriteRenderer m_ImageSprite;

    /// <summary>
    /// Index into m_sprites for the static image: 0 small, 1 medium, 2 large (the default).
    /// </summary>
    int SpriteIndex = 2;

    /// <summary>
    /// Flight target passed to HenFlyEffect when "1_qifei" completes; set through SetEggBearPos.
    /// </summary>
    Vector2 EggBearPos = Vector2.zero;

    Transform m_ItemTransform;

    Transform m_Trans;

    void Start()
    {
        m_levelManager = LevelManager.Instance;
        transform.localScale = Vector3.one;
    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "CX_yuanjian":
                //有需要圣诞节事件，正式掉落
                m_levelManager.PositiveCreate_SantaGift();
                break;
            case "titu":
                //珍珠特效
                MoveEffectManager.Instance.PearlCollect(transform.position);
                break;
            case "tuxue":
                //冰淇淋爆炸
                M_GamePlay.Instance.IceCreamBlast(this.transform);
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Icecream_Blast);
                break;
            case "YJxiaoshi":
                MoveEffectManager.Instance.HenLandDestroy(this);
                // Sorting order becomes 100 after a 0.3 s delay.
                Common_Expand.delayCall(this, () =>
                {
                    GetComponentInChildren<MeshRenderer>().sortingOrder = 100;
                }, 0.3f);
                break;
        }
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string aniamtionName = state.GetCurrent(trackIndex).ToString();
        switch (aniamtionName)
        {
			case "shitou_ruchang":
				// When an entry clip ends, the idle plays on track 1, the Spine item is hidden and
				// the static image shows the size sprite; the large stone uses m_sprites[2].
				m_animation.state.SetAnimation (1, "shitou_xunhuan", false);
				m_item.SetActive (false);
				m_image.SetActive (true);
				m_ImageSprite.sprite = m_sprites [2];
				break;
			case "shitou_ruchang_zhong":
				m_animation.state.SetAnimation (1, "shitou_xunhuan_zhong", false);
				m_item.SetActive (false);
				m_image.SetActive (true);
				m_ImageSprite.sprite = m_sprites [1];
				break;
			case "shitou_ruchang_xiao":
				m_animation.state.SetAnimation (1, "shitou_xunhuan_xiao", false);
				m_item.SetActive (false);
				m_image.SetActive (true);
				m_ImageSprite.sprite = m_sprites [0];
				break;
			case "shitou_tuichang":
				Destroy (gameObject);
				break;
			case "shitou_tuichang_zhong":
				Destroy (gameObject);
				break;
			case "shitou_tuichang_xiao":
				Destroy (gameObject);
				break;
			// Each gift exit clip moves to the next idle on a new track, and "hezi_1_TC" wraps
			// back to "hezi_3_XH".
			case "shu_3_TC":
				m_animation.state.SetAnimation (Index++, "shu_2_XH", true);
				break;
			case "shu_2_TC":
				m_animation.state.SetAnimation (Index++, "shu_1_XH", true);
				break;
			case "hezi_3_TC":
				m_animation.state.SetAnimation (Index++, "hezi_2_XH", true);
				break;
			case "hezi_2_TC":
				m_animation.state.SetAnimation (Index++, "hezi_1_XH", true);
				break;
			case "hezi_1_TC":
				m_animation.state.SetAnimation (Index++, "hezi_3_XH", true);
				break;
			case "baozha":
				Destroy (gameObject);
				break;
			case "exit":
				Destroy (gameObject);
				break;
        }

        
    }

    void Update()
    {
        // Cleared every frame, which limits gift and derive boxes to one state change per frame.
        isBlockChange = false;
    }

    void OnDestroy()
    {
        // m_animation is null if SetStone never ran, and the catch covers that case.
        try
        {
            m_animation.state.End -= state_End;
            m_animation.state.Event -= state_Event;
        }
        catch
        {

        }
    }

    public void ClearBlock(int n)
    {
        // For books, n is ignored and replaced by BookPower. For example, with BookPower 2 the
        // sprite becomes _bookSpr[1], an ice crash spawns, and BookPower drops to 1.
        if (isBook || m_itemManager.ItemType == M_ItemType.Book)
        {
            n = BookPower;

            var bookSr = transform.FindChild("Item").GetComponent<SpriteRenderer>();
            switch (n)
            {
                case 2:
                    bookSr.sprite = Vals.Inst._bookSpr[1];
                    Instantiate(Vals.Inst._fxIceCrash, transform.position, Quaternion.identity);
                    break;
                case 1:
                    bookSr.sprite = Vals.Inst._bookSpr[0];
                    Instantiate(Vals.Inst._fxIceCrash, transform.position, Quaternion.identity);
                    break;
                case 0:
                    var lm = LevelManager.Instance;
                    // With no LevelManager, or none needing books, the book grows to 1.25 and
                    // fades over 0.4 s, then is destroyed. Otherwise only a sound plays and the
                    // block remains.
                    if (lm == null || !lm.rNeedColletBook)
                    {
                        bookSr.transform.DOScale(Vector3.one * 1.25f, 0.4f);
                        MyDotweenAdd.FadeTo(bookSr.gameObject, 0f, 0.4f, Ease.Linear);
                        Common_Expand.delayCall(this, () =>
                        {
                            Destroy(this.gameObject);
                        }, 0.4f);
                    }
                    else
                    {
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
                    }
                    break;
            }
            BookPower--;
        }
        else if (m_itemManager.ItemType == M_ItemType.SantaGift)
        {
            if (isBlockChange)
            {
                return;
            }
            isBlockChange = true;
            switch (SantaGiftCollect)
            {
                case 1:
                    SantaGiftCollect++;
                    m_animation.state.SetAnimation(Index++, "hezi_3_TC", false);
                    break;
                case 2:
                    SantaGiftCollect++;
                    m_animation.state.SetAnimation(Index++, "hezi_2_TC", false);
                    break;
                case 3:
                    // SantaGiftCollect is not raised here, so every further hit replays the opened
                    // loop and registers the block again, until SantaGiftPCing resets it.
                    m_animation.state.SetAnimation(Index++, "hezi_1_JH_XH", true);
                    m_levelManager.AddPositiveCreate_SantaGift(this);
                    break;
            }
        }
        else if (m_itemManager.ItemType == M_ItemType.DeriveBox)
        {
            if (isBlockChange)
            {
                return;
            }
            isBlockChange = true;
            // isDerived stops the next DeriveLoop breath; the "baozha" end destroys the block.
            isDerived = true;
            m_animation.state.SetAnimation(0, "baozha", false);
            m_animation.GetComponent<MeshRenderer>().sortingOrder = 120;
        }
        else if (m_itemManager.ItemType == M_ItemType.PearlShell)
        {
            if (isPearlCollected)
            {
                return;
            }

            // Marks that the shell was hit this step, so the next ClosePearlShell call only clears
            // the flag. The first hit opens the shell; a hit while it is open collects the pearl,
            // and further hits are ignored.
            isShellOpenStep = true;

            if (isShellOpen)
            {
                isPearlCollected = true;
                m_animation.state.SetAnimation(0, "exit", false);
                // Raises the sorting order by 50 for the exit clip.
                m_animation.transform.GetComponent<MeshRenderer>().sortingOrder += 50;
            }
            else
            {
                isShellOpen = true;
                m_animation.state.SetAnimation(0, "open", false);
            }
        }
        else if (m_itemManager.ItemType == M_ItemType.Item_Hen)
        {
            m_animation.state.SetAnimation(0, "0_dengqifei_chufa", false);
            m_animation.state.AddAnimation(0, "0_dengqifei", true, 0f);
        }
        else if (m_itemManager.ItemType == M_ItemType.IceCream)
        {
            // Resets the random speed given in SetStone.
            m_animation.timeScale = 1f;
            m_animation.state.SetAnimation(0, "deng", true);
        }
        else
        {
            m_image.SetActive(false);
            // Plain stone: the Spine item is shown again and the exit clip matches the size. n 1
            // means medium, n 0 means small, and any other value means large.
            m_item.SetActive(true);

            SpriteIndex--;
            string suffix = string.Empty;
            switch (n)
            {
                case 1:
                    suffix = "_zhong";
                    break;
                case 0:
                    suffix = "_xiao";
                    break;
                default:
                    break;
            }
            m_animation.state.SetAnimation(2, "shitou_tuichang" + suffix, false);
        }
    }

    /// <summary>
    /// Hooked only for pearl shells and hens. It turns finished open and close clips into wait
    /// loops. When "1_qifei" finishes, it starts the flying loop and the flight effect toward
    /// EggBearPos.
    /// </summary>
    void State_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        string aniamtionName = state.GetCurrent(trackIndex).ToString();
        switch (aniamtionName)
        {
            case "open":
                state.SetAnimation(0, "open_wait", true);
                break;
            case "close":
                state.SetAnimation(0, "close_wait", true);
                break;
            case "1_qifei":
                state.SetAnimation(0, "2_feifeifei", true);
                MoveEffectManager.Instance.HenFlyEffect(this, EggBearPos);
                break;

        }
    }

    /// <summary>
    /// 招财猫圣诞礼物没有被点爆，重置
    /// </summary>
    public void SantaGiftPCing()
    {
        SantaGiftCollect = 1;
        isOpenGift = false;
        // Plays "hezi_1_TC", whose end returns the box to "hezi_3_XH".
        m_animation.state.SetAnimation(Index++, "hezi_1_TC", false);
    }

    public void SetStone(M_SquareState state, bool isStart)
    {
        // Handlers are attached only when the child has a SkeletonAnimation, and each call to
        // SetStone adds another subscription.
        m_animation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
        if (m_animation != null)
        {
            m_animation.state.End += state_End;
            m_animation.state.Event += state_Event;
        }

        //shui jing kuai,and something else not normal stone
        if ((int)state > 20)
        {
            var itemSr = transform.FindChild("Item").GetComponent<SpriteRenderer>();
            switch (state)
            {
                case M_SquareState.Book1:
                    BookPower = 0; isBook = true;
                    itemSr.sprite = Vals.Inst._bookSpr[0];
                    break;
                case M_SquareState.Book2:
                    BookPower = 1; isBook = true;
                    itemSr.sprite = Vals.Inst._bookSpr[1];
                    break;
                case M_SquareState.Book3:
                    BookPower = 2; isBook = true;
                    itemSr.sprite = Vals.Inst._bookSpr[2];
                    break;
                case M_SquareState.DeriveBox:
                    DeriveLoop();
                    break;
                case M_SquareState.PearlShell:
                    // Complete is needed so open and close can move on to their wait loops.
                    m_animation.state.Complete += State_Complete;
                    break;
                case M_SquareState.Item_Hen:
                    m_animation.state.Complete += State_Complete;
                    break;
                case M_SquareState.IceCream:
                    // Random playback speed between 0.9 and 1.2; ClearBlock sets it back to 1.
                    m_animation.timeScale = Random.Range(0.9f, 1.2f);
                    break;
            }
        }
        //triger normal block animation
        else
        {
            m_item = transform.FindChild("Item").gameObject;
            m_image = transform.FindChild("Image").gameObject;
            m_image.SetActive(false);
            m_ImageSprite = m_image.GetComponent<SpriteRenderer>();

            string suffix = string.Empty;
            switch (state)
            {
                // Block1 uses "_xiao" and sprite 0, and Block2 uses "_zhong" and sprite 1. Any
                // other state has no suffix and keeps sprite 2.
                case M_SquareState.Block1:
                    suffix = "_xiao";
                    SpriteIndex = 0;
                    break;
                case M_SquareState.Block2:
                    suffix = "_zhong";
                    SpriteIndex = 1;
                    break;
                default:
                    break;
            }
            // At start, the entry clip plays and its end shows the image. Otherwise the block
            // jumps straight to the idle with the image already shown.
            if (isStart)
            {
                m_animation.state.SetAnimation(0, "shitou_ruchang" + suffix, false);
            }
            else
            {
                m_animation.state.SetAnimation(1, "shitou_xunhuan" + suffix, true);

                m_item.SetActive(false);
                m_image.SetActive(true);
                m_ImageSprite.sprite = m_sprites[SpriteIndex];
            }
        }
    }

    void DeriveLoop()
    {
        // Reschedules itself every 3 to 5 s to play "huxi", until isDerived is set.
        Common_Expand.delayCall(this, () =>
        {
            if (isDerived)
            {
                return;
            }
            m_animation.state.SetAnimation(0, "huxi", false);
            DeriveLoop();
        }, UnityEngine.Random.Range(3f, 5f));
    }

    /// <summary>
    /// 关闭珍珠壳
    /// </summary>
    public void ClosePearlShell()
    {
        // Example: a hit opens the shell and sets the step flag. The first call here only clears
        // that flag, and the second call plays "close".
        if (isShellOpenStep)
        {
            isShellOpenStep = false;
        }
        else
        {
            if (isShellOpen)
            {
                m_animation.state.SetAnimation(0, "close", false);
                isShellOpen = false;
            }
        }
    }

    /// <summary>
    /// 大胡子毒贝下蛋
    /// </summary>
    /// <param name="waitTime"></param>
    public void BearEggs(float waitTime)
    {
        // After waitTime, plays the take-off clip, starts the egg effect and sets the sorting
        // order to 150. State_Complete continues the sequence once take-off finishes.
        Common_Expand.delayCall(this, () =>
        {
            m_animation.state.SetAnimation(0, "1_qifei", false);
            MoveEffectManager.Instance.HensBearEgg(this);
            GetComponentInChildren<MeshRenderer>().sortingOrder = 150;
        }, waitTime);
    }
    
    public void SetEggBearPos(Vector2 Pos)
    {
        EggBearPos = Pos;
    }

    public void Land()
    {
        m_animation.state.SetAnimation(0, "3_jiangluo", false);
        // The landing clip is followed by a looping "wait" on the same track.
        m_animation.state.AddAnimation(0, "wait", true, 0f);
    }

    /// <summary>
    /// 冰淇淋叶子冰激凌
    /// </summary>
    public void IceCreamBlast()
    {
        m_animation.state.SetAnimation(0, "chufa", false);
        // "chufa" plays once, then "huxi" loops on the same track.
        m_animation.state.AddAnimation(0, "huxi", true, 0f);
    }

    /// <summary>
    /// 触发百宝箱道具
    /// </summary>
    void OnMouseUp()
    {
        // Clicks are forwarded only while the game is in the useTools state.
        if (M_GamePlay.Instance.m_gameState == M_GameState.useTools)
        {
            M_GamePlay.Instance.ClickUp(transform.gameObject);
        }
    }


}
