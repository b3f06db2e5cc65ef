/*
 * Drives the map's heart counter and its countdown label. Start finds child objects under "Scaler"
 * and runs checkTime. checkTime shows either the unlimited-life timer or the heart count through
 * ShowHeart. Update then counts m_time down each frame and calls checkTime again when it runs out.
 * checkTime also runs when the app resumes and when a heart is used. Clicking the heart group
 * opens the GetMore prefab, and debug buttons for refilling hearts or wiping saved data are shown
 * only in test mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class HeadInMap : MonoBehaviour
{

	public static HeadInMap Instance = null ;
	
	public GameObject GetMore;
	
	Transform m_head;
	Transform m_transform;
	
	
	[SerializeField]Text m_heart;
	[SerializeField]Text m_Timer;
	
	float m_timeStamp;
	
	/// <summary>
	/// Seconds left on the current countdown. Update subtracts frame time from it and refreshes the
	/// display once it drops below zero.
	/// </summary>
	private float m_time=M_Functions.HeartCdTime;
	private bool isTimerStart=true;
	
	/// <summary>
	/// Only unit 0 lets Update rewrite the label every frame. For units 1 and 2, the text set by
	/// checkTime stays.
	/// </summary>
	int TimeUnit;//0 1 2  second Minute Hour1
	
	GameObject RedHeartImage;
	GameObject LifeUnlimitedImage;
	
	GameObject AddHeart_Image;

	GameObject AddHeart;
	
	[HideInInspector]
	public Vector2 m_HeartPos;
	//------Message------
	private Color m_Message_Background=new Color(174f/255f,135f/255f,219f/255f);
	private Color m_Message_N_Mix=new Color(137f/255f,126f/255f,145f/255f);
	
	private Color m_Color_Msg_Count_P=new Color(208f/255f,248f/255f,253f/255f);
	private Color m_Color_Msg_Count_N=new Color(147f/255f,140f/255f,164f/255f);
	
	private Color m_Color_Msg_Table_P=new Color(255f/255f,38f/255f,153f/255f);
	private Color m_Color_Msg_Table_N=new Color(123f/255f,43f/255f,120f/255f);
	
	private Color m_Color_Button_P=new Color(92f/255f,54f/255f,180f/255f);
	private Color m_Color_Button_N=new Color(52f/255f,47f/255f,105f/255f);
	
	private bool isMessegeButtonActive=true;
	
	private Image m_Message_Img;
	private Image m_Message_Img_Button;
	private Transform m_MessageItems;
	private Transform m_HideButton;
	private Transform m_ShowButton;
	private Transform m_lockedInfo;
	private Transform m_Panel_Message;
	private Transform m_Panel_College;
	
	private GameObject m_Msg_Count;
	private GameObject m_LockedButton;
	private GameObject m_MessageButton;
	private GameObject m_NoMsgText;

	private GameObject m_Curtain;
	private GameObject m_Shadow;
	private GameObject m_Panels;
	private ArrayList m_MessagesManagers=new ArrayList();

	private Vector2 m_origMsgButtonPos;
	private Vector2 m_origClgButtonPos;
	
	private Text m_Text_Locked;
	private Text m_Text_LockedDiscribe;
	private Text m_Text_Msg_Count;
	private Text m_TitleName;
	
	private int LockState;//0 no-lock 1 heart_Lock 2 heart&level_Lock
	private float Scale;

	/// <summary>
	/// Starts at the maximum, so a first ShowHeart with fewer hearts only records the count and
	/// does not trigger the heart-use effect.
	/// </summary>
	private int LastHeart=M_Functions.MaxHeartCount;
	
	private int Index_Anim=0; // 0=zero  1= on move, 2 = static
	

    
    public RectTransform _heartTrans;
    
    public GameObject _adIconFrame;

	#region Debug

	[SerializeField]
	private GameObject Button_HeartFill;
	[SerializeField]
	private GameObject Button_ClearData;

	#endregion


	//--------------------
	private bool _isPanelIn = false;
	private static System.Action nw;


    void Awake()
    {
        // The most recently awakened instance becomes Instance.
        Instance = this;
        _adIconFrame.SetActive(false);

		

    }

	void Start(){

		if (M_Functions.IsTestMod == false)
		{
			Button_ClearData.SetActive(false);
			Button_HeartFill.SetActive(false);
		}

		m_transform=transform.FindChild("Scaler");
		// Screen aspect relative to a 1080 by 1920 portrait layout. The 1f forces float math, e.g.
		// a height of 2340 and a width of 1080 give 2340 / 1080 / 1920 * 1080 = 1.21875.
		Scale = 1f * Screen.height / Screen.width / 1920f * 1080f;

		
		m_head=m_transform.FindChild("Head");
		RedHeartImage=m_head.FindChild("Heart").FindChild("Heart_Image").gameObject;
		LifeUnlimitedImage = RedHeartImage.transform.FindChild("Image").gameObject;
		
		m_HeartPos=m_heart.transform.position;
		
		m_timeStamp=PlayerPrefs.GetFloat("TimeStamp",0f);

		AddHeart_Image=m_head.FindChild("Heart").FindChild("Add_button").gameObject;

		AddHeart=m_head.FindChild("Heart").gameObject;
		// Clicks anywhere on the heart group go to OnButtonClick, which compares the sender
		// against AddHeart.
		addListener(AddHeart);
		
		checkTime();
		Common_Expand.SetFont(this);
	}
	void Update()
	{
		
		if(isTimerStart)
		{
			m_time-=Time.deltaTime;
			if(m_time < 0 )
			{
				m_time=M_Functions.HeartCdTime;
				// The countdown restarts at the heart cooldown first, and checkTime may then
				// replace m_time with a fresher value.
				checkTime();
				
			}
			if(TimeUnit==0&&isTimerStart)
			{
				// The cast applies before dividing, so 125.7 seconds shows as "2:5". Seconds are
				// not zero-padded.
				m_Timer.text=""+(int)m_time/60
							 +":"+((int)m_time%60);
			}
			
		}
	}
	
	void OnApplicationPause(bool PauseState)
	{		
		// Refreshes only on resume. Any exception from the refresh is caught and dropped here.
		if(PauseState==false)
		try{
			checkTime();
		}
		catch(Exception e)
		{
			
		}
	}
	
	public void checkTime()
	{
		//IsLifeForver
		if(M_GameData.IsLifeUnlimited())
		{
			m_heart.gameObject.SetActive(false);
			
			LifeUnlimitedImage.SetActive(true);
			AddHeart_Image.SetActive(false);
			
			m_Timer.text=M_GameData.GetLifeUnlimitedTime();
				
			isTimerStart=true;
			int LifeUnlimitedRestTime=M_GameData.GetLifeUnlimitedTimeLeft();
			
			// Rest time picks the unit. Under an hour, m_time is the full remainder and Update
			// shows minutes and seconds. Otherwise m_time only times the next checkTime, e.g. 7265
			// seconds gives TimeUnit 1 and a recheck after 7265 % 60 = 5 seconds.
			if(LifeUnlimitedRestTime<3600)
			{
				m_time=LifeUnlimitedRestTime;
				TimeUnit=0;
			}
			else if(LifeUnlimitedRestTime<86400)
			{
				m_time=LifeUnlimitedRestTime%60;
				TimeUnit=1;
			}
			else
			{
				m_time=LifeUnlimitedRestTime%3600;
				TimeUnit=2;
			}
		}
		else
		{
			ShowHeart();
		}
	}
	
	private void ShowHeart()
	{
		m_heart.gameObject.SetActive(true);
		LifeUnlimitedImage.SetActive(false);

		// Brings the stored heart count up to date before it is read.
		M_GameData.UpdateHeart();
		
		int heartCount=M_GameData.getHeart();
		
		// At the maximum, the timer stops and the add button hides. Otherwise the countdown
		// resumes from the stored timer value.
		if(heartCount==M_Functions.MaxHeartCount)
		{
			m_Timer.text=LanguageManager.GetInstance().GetGameText(LanguageText.Full); 
			isTimerStart=false;
			AddHeart_Image.SetActive(false);
		}
		else
		{
			isTimerStart=true;
			m_time=M_GameData.getTimer();
			m_Timer.text=""+(int)m_time/60
							 +":"+((int)m_time%60);
			AddHeart_Image.SetActive(true);
		}
		
		
		m_heart.text=heartCount.ToString();
		if(LastHeart!=heartCount)
		{
			// Only a rise in hearts while the last level is locked schedules the effect, and it
			// runs after a short delay through delayCall rather than inline.
			if(heartCount>LastHeart)
			{
				if(M_GameData.GetIsLastLevelLocked())
					Common_Expand.delayCall(this,()=>{
						MapsManager._inst.TryShowHeartUseEffect();
					},0.001f);
			}
			// Any change, up or down, is kept for the next comparison.
			LastHeart=heartCount;
		}
		
	}
	
	public void RefreshTurnRewardButtonAnimation(){
		
	}
	
	//--------------------
	
	private void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	
	private void OnButtonClick(GameObject go)
	{
		Glb< CommonCode.SndMgr>.Inst.playSnd(
							Vals.Inst._sndList._btnClick.loaded, -1f, 1f
							);	
		if(go==AddHeart)
		{
			// With unlimited life, the click does nothing beyond the sound.
			if (M_GameData.IsLifeUnlimited())
			{
				return;
			}
			else
			{
				Instantiate(GetMore, Vector2.zero, Quaternion.identity);
			}				
		}
		else if(go==m_Curtain)
		{
			PanelMoveOut();
		}
		
		else if(go==m_LockedButton)
		{
			switch(LockState)
			{
				case 0:
				break;
				
				case 1:
				
				break;
				
				case 2:
				
				break;
				
			}
		}
	}
	
	public void onBtnMsg(){
		// Acts only while the panel is in.
		if (_isPanelIn==true)
		{
			 this.PanelMoveOut();
		}
	}

	void FbLoginCallBack(string result){
		if(result==M_Functions.Success){
		}
	}
	//---------------------------------------
	
	private void PanelMoveIn(){
		
	}
	
	private void PanelMoveOut(){
	}
	
	IEnumerator hidePanel(float time)
	{
		// Hides everything after 80% of the given time, e.g. 0.5 gives 0.4 seconds, then marks the
		// panel as out.
		yield return new WaitForSeconds(time * 0.8f);

		m_Curtain.SetActive(false);
		m_Shadow.SetActive(false);
		m_Panels.SetActive(false);

		setMessegeButtonActive(true);
		_isPanelIn = false;
	}

	private void setMessegeButtonActive(bool TorF)
	{
		// Returning on an unchanged value keeps the 50-unit shift from stacking, so one disable
		// followed by one enable leaves the button where it began.
		if(isMessegeButtonActive==TorF)
			return;
		isMessegeButtonActive=TorF;
		if(TorF)
		{
			m_Message_Img.color=Color.white;			 
			m_Message_Img_Button.color=m_Color_Button_P;
			m_MessageButton.transform.localPosition+=Vector3.left*50f;
		}
		else
		{
			m_Message_Img.color=m_Message_N_Mix;
			m_Message_Img_Button.color=m_Color_Button_N;
			m_MessageButton.transform.localPosition+=Vector3.right*50f;		
		}
	}
	
	public void HeartUseShake()
	{
		RedHeartImage.transform.DOShakeScale(0.5f,-1,10,90,true);
        m_heart.transform.DOShakeScale(0.5f,-1,10,90,true);
		// checkTime redraws the count and timer while the 0.5-second shakes play.
		checkTime();
	}
	
	#region Test Button Functions
	public void ClearData()
	{
		// Wipes every saved preference, then reloads scene 1.
		PlayerPrefs.DeleteAll();
		Application.LoadLevel(1);
	}

	#endregion

	#region Test Fill 50 Hearts

	public void HeartFill()
	{
		// Adds a heart, settles the stored count, then redraws the display.
		M_GameData.AddHeart();
		M_GameData.UpdateHeart();
		checkTime();
	}
	#endregion
}
