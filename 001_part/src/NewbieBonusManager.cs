/*
 * Drives the newbie bonus button and then the daily reward button that takes its place. Only
 * accounts whose state is 3 use it. While the nation's NewbieBonusData has candy left, FixedUpdate
 * shows the button when candy time comes and isLocked is false. A click opens NewbieBonusDlg for
 * the current step, whose OK calls GoNext to hide the button and unlock the next step. Once no
 * candy remains, it queries HTTPHelper for the daily bonus at Start and every 1200 seconds;
 * getDailyRewardInfo stores the reply and a later pass shows the button, which opens
 * DailyRewardsDlg. getInstance creates the manager from a Resources prefab on first use.
 */
using System;
using UnityEngine;
using Boo.Lang;


[Serializable]
public class NewbieBonusManager : MonoBehaviour
{
	
	public tk2dButton newbieBtn;
	public GameObject newbieBonus;
	public SpriteText timeText;
	public tk2dSprite giftSp;
	public tk2dSprite giftText;
	/// <summary>
	/// True stops FixedUpdate from showing the button again each tick; GoNext clears it when the
	/// data moves to another step.
	/// </summary>
	bool isLocked = true;
	/// <summary>
	/// Set only by a daily reward reply; cleared once the button has been shown or GoNext runs.
	/// </summary>
	bool isNeedShow = false;
	
	// ===================== bonus time 
	public bool isDailyTime = false;
	public int thisRewardsDay = 0;
	
	/// <summary>
	/// Seconds left before the next daily bonus query; set back to 1200 after each query.
	/// </summary>
	float timer = 1200;
	
	[NonSerialized]
	public static NewbieBonusManager _instance;
	
	public static NewbieBonusManager getInstance()
	{
	 // The first call loads and instantiates the prefab; later calls return the cached component.
	 if(null == _instance  )
	{
		GameObject go = (GameObject) Resources.Load("NewbieBonusManager");
		GameObject go1 = (GameObject) GameObject.Instantiate(go);
		_instance = (NewbieBonusManager) go1.GetComponent("NewbieBonusManager");
	}
	 return _instance;
	}
	
	private bool isNewbieFinished = false;
	
	public virtual void Start()
	{
		bool cs = true;
		// Other states hide the button and skip the subscription; FixedUpdate also returns early
		// for them.
		if(Account.instance.state != 3)
		{
			newbieBtn.gameObject.SetActiveRecursively(false);
			return ;
		}
		// Subscribing before queryDailyBonus lets the reply reach getDailyRewardInfo.
		HTTPHelper.instance.QueryDailyRewardsEvent += getDailyRewardInfo;
		
		Vector3 btnPos = newbieBtn.gameObject.transform.position;
		btnPos.z = 70;
		newbieBtn.gameObject.transform.position = btnPos;
		Vector3 textPos = timeText.gameObject.transform.localPosition;
		textPos.z = -1;
		timeText.gameObject.transform.localPosition = textPos;
		
		// Creating empty data here keeps the HasMoreCandy reads below, and in FixedUpdate, off
		// null.
		if(null == Game.instance.myNation.s_nbData)
			Game.instance.myNation.s_nbData = new NewbieBonusData();
		// Both flags come from the same value: with candy left, the button is unlocked for
		// FixedUpdate; with none, the daily reward path is taken.
		isLocked = !Game.instance.myNation.s_nbData.HasMoreCandy;
		isNewbieFinished = !Game.instance.myNation.s_nbData.HasMoreCandy;
		if(! isNeedShow)
			deactiveNewbieBtn();
		if(isNewbieFinished == cs)
		{
			HTTPHelper.instance.queryDailyBonus();
			// This fires here only if a reply has already set both flags; otherwise FixedUpdate
			// shows the button later.
			if(isDailyTime == cs && isNeedShow == cs)
			{
				activeNewbieBtn();
				isNeedShow = false;
			}
		}
	}
	
	public virtual void queryDailyRewards()
	{
		
	}
	
	public virtual void FixedUpdate()
	{
		bool cs = true;
		if(Account.instance.state != 3)
			return ;
		if(Game.instance.myNation.s_nbData == null)
			return ;
		if(!Game.instance.myNation.s_nbData.HasMoreCandy)
			timeText.active = false;
		if(!isLocked && cs == Game.instance.myNation.s_nbData.IsCandyTime)
		{
			Log.Debug ("Candy Time~  curStep " + Game.instance.myNation.s_nbData.s_step);
			isLocked = true;
			activeNewbieBtn();
		}
		if(cs == isNewbieFinished)
		{
			// Starting at 1200, each fixed step subtracts its delta; when the timer reaches 0 or
			// below, it resets and queries again.
			timer = timer - Time.deltaTime;
			if(timer<=0)
			{
				timer = 1200;
				HTTPHelper.instance.queryDailyBonus();
			}
			if(isDailyTime == cs && isNeedShow == cs)
			{
				activeNewbieBtn();
				isNeedShow = false;
			}
		}
		else
		{
			if(isNeedShow != cs)
				timeText.Text = Game.instance.myNation.s_nbData.getLeftTime().ToString();
		}
	}
	
	public virtual void GoNext()
	{
		bool cs = true;
		deactiveNewbieBtn();
		isNeedShow = false;
		// When the data advances, the next candy time can show the button again; otherwise it
		// stays locked.
		if(cs == Game.instance.myNation.s_nbData.GoNext())
			isLocked = false;
	}

	public virtual void getDailyRewardInfo(bool isTime,int day)
	{
		isDailyTime = isTime;
		thisRewardsDay = day;
		// A false reply never asks for the button to be shown.
		isNeedShow = isTime;
		
	}
	
	public virtual void activeNewbieBtn()
	{
		newbieBtn.gameObject.SetActiveRecursively(true);
		StarEffect se;
		// Shown at local x 64.7; deactiveNewbieBtn parks it at -600.
		float shownX = 64.7f;
		Vector3 btnPos = newbieBtn.gameObject.transform.localPosition;
		float x = shownX;
		btnPos.x = x;
		newbieBtn.gameObject.transform.localPosition = btnPos;
		timeText.active = false;
		giftText.active = true;
		newbieBtn.setDisabled(false,true);
		
		
		se = ((StarEffect)giftSp.gameObject.GetComponent("StarEffect"));
		if(se!=null) se.setEffect(true);
	}
	
	public virtual void deactiveNewbieBtn()
	{
		bool finishedFlag = true;
		newbieBtn.gameObject.SetActiveRecursively(false);
		StarEffect se;
		int hiddenX = -600;
		Vector3 btnPos = newbieBtn.gameObject.transform.localPosition;
		float x = hiddenX;
		btnPos.x = x;
		newbieBtn.gameObject.transform.localPosition = btnPos;
		// The countdown label is shown only while the newbie phase is running.
		if(isNewbieFinished != finishedFlag)
		{
			timeText.active = true;
			timeText.Text = Game.instance.myNation.s_nbData.getLeftTime().ToString();
		}
		newbieBtn.setDisabled(true,true);
		se = ((StarEffect)giftSp.gameObject.GetComponent("StarEffect"));
		if(se!=null) se.setEffect(false);
		
	}
	
	public virtual void onClickNewbieBtn()
	{
		deactiveNewbieBtn();
		if (!isNewbieFinished)
		{
			GameObject resource = (GameObject)Resources.Load("NewbieBonusDlg");
			GameObject go1 = (GameObject)GameObject.Instantiate (resource);
			NewbieBonusDlg nbs = (NewbieBonusDlg)go1.GetComponent("NewbieBonusDlg");
			// s_step indexes newbieBonusList, so it must stay below the list's Count.
			nbs.setBonusData(Definations.instance.newbieBonusList[Game.instance.myNation.s_nbData.s_step].bonus);
			
			// On the last step, the dialog's text is hidden.
			if((Definations.instance.newbieBonusList.Count-1) == Game.instance.myNation.s_nbData.s_step)
				nbs.text.active = false;
		}
		else if(isDailyTime)
		{
			GameObject resource = (GameObject)Resources.Load("pelrotoPrefab/DailyRewardsDlg");
			GameObject go1 = (GameObject)GameObject.Instantiate (resource);
			DailyRewardsDlg nbs = (DailyRewardsDlg)go1.GetComponent("DailyRewardsDlg");
			nbs.setCells(thisRewardsDay);
			
			// The callback clears isDailyTime, so later clicks open nothing until another reply
			// sets it.
			nbs.callBack = new BooCallable(onGetRewardsCallBack);
		}
	}
	
	public virtual void onGetRewardsCallBack()
	{
		isDailyTime = false;
	}

	public virtual void hideButton()
	{
		// Stopping first keeps a running tween on newbieBonus from competing; it then slides to x
		// -250 over 0.5 seconds.
		iTween.Stop(newbieBonus);
		System.Collections.Hashtable args = new Hash();
		args.Add("delay", 0);
		args.Add("x", -250);
		args.Add("time", 0.5f);
		iTween.MoveTo(newbieBonus, args);
	}
	
	public virtual void showButton()
	{
		iTween.Stop(newbieBonus);
		System.Collections.Hashtable args = new Hash();
		args.Add("delay", 0);
		// Reverses hideButton by sliding back to x 0 over the same 0.5 seconds.
		args.Add("x", 0);
		args.Add("time", 0.5f);
		iTween.MoveTo(newbieBonus, args);
	}
}
