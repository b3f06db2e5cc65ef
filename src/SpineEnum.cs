/// <summary>
/// Declares the game's shared enumerations; many number members implicitly from zero, while others
/// pin explicit values so that members of different enums line up. Collections, M_ItemColor,
/// M_ItemType and M_SquareState give the same-named items the same values from 35 to 40 and 44, and
/// M_SquareState and M_ItemColor form derived members by adding 100 to a base value. Inserting or
/// reordering an implicitly numbered member renumbers every member after it in that enum. AdsCDType
/// runs 0 to 2.
/// </summary>
public enum AdsCDType{
	Ads_AddHeart = 0,
	Ads_AddGold,
	Ads_PreGift
}
/// <summary>
/// All six members carry explicit values 0 to 5, so reordering the lines keeps their numbers.
/// </summary>
public enum AnimationType{
	None               = 0,
	BaoZha_Lie 		   = 1,
	BaoZha_Cross       = 2,
    BaoZha_Lie_X3      = 3,
    BaoZha_5           = 4,
    BaoZha_5_Guang     = 5,
}

/// <summary>
/// Implicit values run from Null = 0 to Tool_Mirror = 6.
/// </summary>
public enum BonusType{
	Null,
	Gold,
	Tool_Hammer,
	Tool_Broom,
	Tool_Hat,
	Tool_Hand,
	Tool_Mirror
}

public enum CollectInfo{
	Index, 
	Needs, 
	Owns
}
/// <summary>
/// Item_G to Item_O (1 to 6), Item_Bless (7), Specail_P (10), Specail_B (11), Item_Multy (12) and
/// Book (13) equal the matching M_ItemColor values, so a cast between the two keeps the name;
/// Item_Dragon (14), Cookie (15) and Donut (16) have no M_ItemColor member.
/// </summary>
public enum Collections{
    NoCollection = 0,
    Item_G = 1,
    Item_Y = 2,
    Item_B = 3,
    Item_R = 4,
    Item_V = 5,
    Item_O = 6,

    Item_Bless = 7,
    Key_B = 8,
    Key_S = 9,

    Specail_P = 10,
    Specail_B = 11,
    Item_Multy = 12,

    Book = 13,
    Item_Dragon = 14,

    Cookie = 15,
    Donut = 16,
    /// <summary>
    /// Values jump from 16 to 35, leaving 17 to 34 unused; IceCream then skips 41 to 43.
    /// </summary>
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44
}
public enum LanguageIndex{
    English,
    Chinese,
}

/// <summary>
/// Every member is implicitly numbered from Language = 0, LanguageIndex = 1, FontName = 2 onward;
/// inserting a member anywhere but the end shifts the value of all members after it.
/// </summary>
public enum LanguageText{
    Language,
    LanguageIndex,
    FontName,
    CandyLands,
    PleaseWait,
    GetMore,
    LifeFull,
    AdsLife,
    RefillLives,

    Title_Gold,
    NoAds,
    Title_Special,
    OneHour,
    FreeLives,
    BuyOneHourFreeLives,

    Title_DailyBonus,
    TextBonus,
    Today,
    Day1,
    Day2,
    Day3,
    Day4,
    Day5,
    Day6,
    Day7,
    Full,

    QuitGame,
    Resume,
    QuitGameDetail,
    NewChapter,

    Price_100,
    Price_550,
    Price_1200,

    TextBonus2,
    GetBonus,
    FreeBoosters,
    Level_Start,

    Goals_Title,
    Goals_Collect,
    Goals_Candies,
    Goals_Chocolates,
    Goals_Bears,
    Goals_GingerMan,
    Goals_Cookies,
    Goals_Lollipops,
    Goals_Bird,
    Goals_CookieDog,
    Goals_CookieClown,
    Goals_Pearl,
    Goals_IceCreamCandy,

    Goals_Level,
    
    Level_Next,

    Revive_Text,
    Revive_Ads,
    Revive_Golds,

    Fail_Text,
    Fail_TryAgian,

    Quit,
    Quit_Text,
    Quit_OK,

    /// <summary>
    /// The numbers in these names are only part of the identifiers; the values continue the running
    /// count.
    /// </summary>
    Guide_Level_1_1,
    Guide_Level_1_2,
    Guide_Level_3,
    Guide_Level_5_1,
    Guide_Level_5_2,
    Guide_Level_8_1,
    Guide_Level_8_2,
    Guide_Level_14_1,
    Guide_Level_14_2,
    Guide_Level_14_3,
    Guide_Level_16,
    Guide_Level_20_1,
    Guide_Level_20_2,
    Guide_Level_21,
    Guide_Level_27_1,
    Guide_Level_27_2,
    Guide_Level_29_1,
    Guide_Level_29_2,
    Guide_Level_31,
    Guide_Level_61_1,
    Guide_Level_61_2,
    Guide_Level_91,
    Guide_Level_104,
    Guide_Level_121_1,
    Guide_Level_121_2,
    Guide_Level_135,
    Guide_Level_151,
    Guide_Level_181,
    Guide_Level_241_1,
    Guide_Level_241_2,
    Guide_Level_271,
    Guide_Level_391,

    BuyTool_Title,
    BuyTool_Text_Lollipop,
    Buy,
    Tool_Lollipop,
    Tool_Glove,
    BuyTool_Glove,
    Tool_FireWork,
    BuyTool_FireWork,
    Tool_FairyWand,
    BuyTool_FairyWand,
    Tool_Saucer,
    BuyTool_Saucer,

    Title_RemoveAds,
    Connect,
    Logout,
    Guest,
    Notice

}
public enum M_AudioIndex_Map{
    UI_ButtonPush = 0,
}
public enum M_BossSkill{
    Stone = 0,
    Move,
}
/// <summary>
/// Values are not contiguous: nonCollege = 0, Hepathet = 1, Duggly = 3, Kilysicy = 5, so casting 2
/// or 4 gives an unnamed value.
/// </summary>
public enum M_CollegeName{
    nonCollege,
    Hepathet,
    Duggly = 3,
    Kilysicy = 5,
}
/// <summary>
/// Implicit numbering makes each value equal the number after Skill_ in its name, up to
/// Skill_12_CreateCrossMarch = 12.
/// </summary>
public enum M_CollegeSkillIndex{
    Skill_0_BlessItem   = 0,            //calayts
    Skill_1_PositiveCreate,             //hepathet
    Skill_2_CreateSquareMarch,         //dugglys   
    Skill_3_CreateFourMarch_C,         
    Skill_4_FindKey,                   //drackster
    Skill_5_CleanIce,                  //kilysicy
    Skill_6_CleanBlock,
    Skill_7_CleanBook,
    Skill_8_CleanSantaGift,
    Skill_9_CleanLock,
    Skill_10_CleanScorchedPlace,
    Skill_11_BreakDragonEgg,

    Skill_12_CreateCrossMarch,
}
public enum M_FacebookAds{
    Ads_PlayGame        =0,
    Ads_Challenge       =1,
    Ads_LevelFailed     =2,
    Ads_LevelSuccess    =3,
    Ads_ToolsReward     =4,
    Ads_QuitGame        =5,
}
public enum M_FightMaps{
    LuxMagicSchool,
    SchoolCeremony,
    ChristmasParty,
    ForbiddenForest,
    FinalMagicQuiz,
    PrankToyShop
}
public enum M_GameMod{
    Score,
    CollectMagic,
    SpecailCollect,
    Boss,
    CollectKey,
}
/// <summary>
/// Values cover 0 to 16 with no gaps or repeats; waitToColorBomb = 16 is declared among the waiting
/// states but is the largest value, so Enum.GetValues lists it after waitItemFly.
/// </summary>
public enum M_GameState{
    start = 0,
    justWait = 1,
    playing = 2,
    checkAndChange = 3,
    
	waitToPlay = 4,
    waitToCheck = 5,
    waitToReset = 6,
    waitToCreateNew = 7,
	waitToFiveMarchExplosion = 8,
    waitToColorBomb = 16,
    
    harvest = 9,
    levelComplete = 10,
    gameOver = 11,
    revive = 12,    
    useTools = 13,
    waitToolLaunch = 14,
	waitItemFly = 15,
}
public enum M_ItemAnimState{
    stay =0,
    hint = 1,
    wave=2,
    drop=3,
    click=4,
    exchange=5,
    adduct=6,
    explosion=7,
    grow=8,
    collect=9,
    dead = 10
}
/// <summary>
/// Color_Multy = 12 is declared before 10 and 11, so source order and value order differ.
/// </summary>
public enum M_ItemColor{
	Color_Null = 0,
	Color_G = 1,
	Color_Y = 2,
	Color_B = 3,
	Color_R = 4,
	Color_V = 5,
	Color_O = 6,
	Color_Bless = 7,
	Color_Multy = 12,
	Color_Specail_P = 10,
    Color_specail_B = 11,
	Color_Book = 13,
    Color_DeriveBox = 35,
    Color_CookieDog = 36,
    Color_PearlShell = 37,
    Color_Macaroon = 38,
    Color_CookieClown = 39,
    Color_Item_Hen = 40,
    Color_IceCream = 44,

    /// <summary>
    /// The dragon colors take 41 to 43, the gap between Color_Item_Hen (40) and Color_IceCream
    /// (44).
    /// </summary>
    Color_Dragon1 = 41,
    Color_Dragon2 = 42,
    Color_Dragon3 = 43,

    Color_specail_Pos1 = 51,
    Color_specail_Pos2 = 52,
    Color_specail_Pos3 = 53,

    /// <summary>
    /// Color_specail_CG to Color_specail_CBless equal 100 plus the base color, e.g.
    /// Color_specail_CR = 100 + Color_R (4) = 104; Color_specail_Scoreched = 108 has no base member
    /// at 8.
    /// </summary>
    Color_specail = 100,
    Color_specail_CG = 101,
    Color_specail_CY = 102,
    Color_specail_CB = 103,
    Color_specail_CR = 104,
    Color_specail_CV = 105,
    Color_specail_CO = 106,
    Color_specail_CBless = 107,
    Color_specail_Scoreched = 108
}
public enum M_ItemCreateSort{
	Normal = 0,
	Exchange = 1,
	Active = 2,
	Multy = 3,
}
public enum M_ItemType{
    Normal = 0,
    /// <summary>
    /// Common is an alias of Normal, both 0, so turning 0 into a name may yield either spelling.
    /// </summary>
    Common = Normal,
    FiveMarch = 1,
    CrossMarch = 2,
    FourMarch_Row = 3,
    FourMarch_Column = 4,
    SquareMarch = 5,
    Specail = 6,
    Stone = 7,
    Scoreched = 8,
    Book = 9,
    SantaGift = 10,
    BombBox = 11,
    Boss = 12,
    Dragon = 13,

    /// <summary>
    /// ColorBomb = 34 and the items from DeriveBox = 35 onward equal the same-named M_SquareState
    /// values.
    /// </summary>
    ColorBomb = 34,
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44
}

public enum M_LevelMatrixType{
    Mix = 0,
    Bottom = 1,
    Upper = 2,
}
public enum M_LevelState{
    EMPTY = 0, //空
    BOSS_P = 1,//boss正面
    BOSS_N =2,//boss反面
    NORMAL_P =3,//道具正
    NORMAL_N =4,//道具反
}
public enum M_LoadingSence{
    LoadingFromMap = 0,
    LoadingFromVictory = 1,
    LoadingFromVictory_Challenge =2,
    LoadingFromFail = 3,
    LoadingTitle = 4,
    LoadingNextMap =5,
    LoadingExMap =6,
    LoadingExitLevel =7,
    LoadingChallenge =8,
    LoadingFromVictory_Replay =9
}
public enum M_MessageType{
    NonMessage = 0,
    AskForLive = 1,
    ReciveLive = 2,
    AskForLevel = 3,
    ReciveForLevel = 4,
}

/// <summary>
/// Length = 4 equals the number of members declared before it.
/// </summary>
public enum M_MusicIndex_Level{
    BackGround = 0,
    Bonus = 1,
    Win = 2,
    Lose = 3,
    Length = 4,
}

/// <summary>
/// Length = 1 equals the number of members declared before it.
/// </summary>
public enum M_MusicIndex_Map{
    BackGround = 0,
    Length = 1,
}
/// <summary>
/// Explicit values run 0 to 15 without gaps.
/// </summary>
public enum M_PurchaseID{
    Gold_200         = 0,
    Gold_500         = 1,
    Gold_1200        = 2,
    Gold_2560        = 3,
    Gold_6800        = 4,
    
    Pack_SpecialOffer = 5,
    Pack_5  =6,
    Pack_10 = 7,
    Pack_15 = 8,
    Pack_25 = 9,
    Pack_50 = 10,

    NoAds             = 11,

    HeartSpeed        = 12,
    HeartFree2Hour    = 13,
    HeartFree1Week    = 14,

    ChangeCamp        =15,
}
public enum M_Sences{
    Title = 0,
    Map   = 1,
    Level = 2
}

/// <summary>
/// PCItem_G to PCItem_Bless take 1 to 7, the same as Color_G to Color_Bless; Box = 11 is declared
/// before Pumpking = 10, and 8 and 9 are unused.
/// </summary>
public enum M_SpecialAnim{
	Flag_deleted  = 0,
	PCItem_G = 1,
	PCItem_Y = 2,
	PCItem_B = 3,
	PCItem_R = 4,
	PCItem_V =5,
	PCItem_O =6,
	PCItem_Bless = 7,
    Box = 11,
    Pumpking = 10,
}
public enum M_SquareState{
	Empty = 0,
	Normal = 1,
	Block1 = 2,
	Block2 = 3,
	Block3 = 4,
	Frozen1 = 5,
	Frozen2 = 6,
	Frozen3 = 7,
	Lock1 = 8,
	Lock2 = 9,
	Lock3 = 10,
	Boss = 11,
    BossBlock = 12,
	Pend = 13,
    ItemNull = 14,//sleep

    /// <summary>
    /// After ItemNull = 14 the values have holes: 16, 17, 19 to 21, 25 and 33 name no member.
    /// </summary>
    SpecialItem_P = 15,
    Frozen4 = 18,
    Book1 = 22, Book2 = 23, Book3 = 24,
    SantaGift = 26,//圣诞节礼盒
    BombBox = 27,
    MagicBottle = 28,
    MagicGrass = 29,
    Cookie1 = 30, Cookie2 = 31, Cookie3 = 32, 

    ColorBomb = 34,
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44,

    ScorchedPlace = 51,

    /// <summary>
    /// Each pending member is 100 plus its same-named state, e.g. Pending_Block1 = 100 + Block1 (2)
    /// = 102 and Pending_ScorchedPlace = 100 + 51 = 151; Pending itself is 100 + Empty (0), while
    /// states such as the Cookie and ColorBomb values have no pending form.
    /// </summary>
    Pending = 100,
    Pending_Normal = 101,
    Pending_Block1 = 102,
    Pending_Block2 = 103,
    Pending_Block3 = 104,
    Pending_Frozen1 =105,
    Pending_Frozen2 =106,
    Pending_Frozen3 =107,
    Pending_Lock1 = 108,
    Pending_Lock2 = 109,
    Pending_Lock3 = 110,
    Pending_ItemNull = 114,
    pending_Frozen4 =118,
    Pending_Book1 = 122,Pending_Book2 = 123,Pending_Book3 = 124,
    Pending_SantaGift = 126,
    Pending_BombBox = 127,
    Pending_MagicBottle = 128,
    Pending_MagicGrass = 129,
    Pending_ScorchedPlace = 151,
}

public enum M_Tool_Type{
    Hammer,
    FlyBroom,
    MagicCap,
    ExchangeItems,
    ResetAllItems,
}

public enum M_TurnTableRewardNormal{
    Bat ,
    FourMarch,
    FullSkill,
    FiveMarch,
    Hammer ,
    Hand ,
    Broom,
    Mirror,
    Hat ,
    Gold,
}
/// <summary>
/// Same ten names in the same order as M_TurnTableRewardNormal, so each name has the same value, 0
/// to 9, in both.
/// </summary>
public enum M_TurnTableRewardRare{
    Bat ,
    FourMarch,
    FullSkill,
    FiveMarch,
    Hammer ,
    Hand ,
    Broom,
    Mirror,
    Hat ,
    Gold,
}

/// <summary>
/// The first four are 0 to 3; each Ads_Pack_Level_ value is the number in its name, and
/// Ads_DoubleReward = 1000 sits far above them.
/// </summary>
public enum M_VungleAds{
    Ads_AddGolds,
    Ads_AddHeart,
    Ads_AddSteps,
    Ads_AdsRevive,

    Ads_Pack_Level_6 =6,
    Ads_Pack_Level_13 =13,
    Ads_Pack_Level_21 =21,
    Ads_Pack_Level_29 =29,
    Ads_Pack_Level_35 =35,
    Ads_Pack_Level_49 =49,
    Ads_Pack_Level_69 =69,
    Ads_Pack_Level_89 =89,
    Ads_Pack_Level_109=109,

    Ads_DoubleReward = 1000
}
public enum MissionType{
    Score = 0,
    Block = 1,
    Ring = 2
}

/// <summary>
/// Values 0 to 26 have no gaps. Item_G to Item_Bless here are 6 higher than in Collections (Item_G:
/// 1 there, 7 here), but Item_Dragon is 14 in both, so no single offset maps one enum to the other.
/// </summary>
public enum PoolType{
    Null              =0,
    ItemDeadEffect    =1,
    IceBreak          = 2,
    CookieBreak       =3,
    FlyCookie         =4,
    FlyDonut          =5,
    MultyExplosionEffect=6,
    Item_G            = 7,
    Item_Y            = 8,
    Item_B            = 9,
    Item_R            = 10,
    Item_V            = 11,
    Item_O            = 12,
    Item_Bless        = 13,
    Item_Dragon       = 14,
    Score_Show        = 15,
    ItemMoveEffect    = 16,
    GameToast         = 17,
    FiveMarchShine      = 18,
    SkillBall_Y         = 19,
    SkillBall_G         = 20,
    SkillBall_R         = 21,
    ItemCollectEffect  = 22,
    MacaroonCake        = 23,
    FlyPearl            = 24,
    EggBorn             = 25,
    IceCreamBlast       = 26
}
