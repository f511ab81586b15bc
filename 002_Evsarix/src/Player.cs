/*
 * Models a player in social and PvP lists, filled either through XmlSerializer attributes or by
 * the XmlElement constructor, which parses server attributes by hand. A single "state" attribute
 * sets either the friend state or the PvP state, and the government friend is forced to friend.
 * Timestamps are stored as compact tick longs and exposed as DateTime properties. initNeutralState
 * replaces the neutral state, fills it from an asynchronous server check, and posts
 * FinishInitNeutralState when done.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;


public class Player : ModelBase
{
	/// <summary>
	/// stateFriend takes invite, friend, pending or nothing; statePvp takes occupy, occupied or
	/// nothing.
	/// </summary>
	public const string STATE_invite = "invite";
	public const string STATE_friend = "friend";
	public const string STATE_pending = "pending";
	public const string STATE_occupy = "occupy";
	public const string STATE_occupied = "occupied";
	public const string STATE_nothing = "nothing";
	
	[XmlAttribute("name")]
	public string name = "------";
	
	[XmlAttribute("id")]
	public string id  = string.Empty;
	
	[XmlAttribute("xp")]
	public int xp ;		

	[XmlAttribute("loots")]
	public int loots ;
	
	[XmlAttribute("gone")]
	public long gone_ticks ;	
	
	
	[XmlIgnore]
	public int tax;
	
	[XmlAttribute("A")]
	public int avatarId = 100;	
	
	[XmlAttribute("state_frient")]
	public string stateFriend = "nothing";
	
	[XmlIgnore]
	public AttackContext pvpContext;
	
	[XmlAttribute("state_pvp")]
	public string statePvp = "nothing";
	
	[XmlAttribute("time")]
	public long time ;
	
	[XmlAttribute("elite")]
	public string elite = string.Empty;
	
	[XmlAttribute("C")]
	public int campainProgress = 0;
	
	[XmlAttribute("P")]
	public int pvpBatlesWon = 0;
	
	[XmlAttribute("guid")]
	public string guid = string.Empty;
	
	[XmlAttribute("N")]
	public string _isNeutral = null;
	
	[XmlIgnore]
	public NeutralState neutralState;
	
	[XmlAttribute("OC")]
	public int occupiedCount = 0;
	
	[XmlAttribute("SC")]
	public int accumulativeSocialCount = 0;
	
	[XmlAttribute("x")]
	public int x;
	[XmlAttribute("y")]
	public int y;
	
	[XmlIgnore]
	public bool isOperating = false;
	
	
	/// <summary>
	/// Missing attributes come back as empty strings and leave the field defaults in place; present
	/// numeric ones must parse as integers.
	/// </summary>
	public Player(XmlElement element):base(element)
	{
		if(element.GetAttribute("A") != string.Empty)
		{
			this.avatarId = int.Parse(element.GetAttribute("A"));
		}
		// The single state attribute sets either stateFriend or statePvp; an unrecognised or
		// missing value changes neither.
		switch(element.GetAttribute("state"))
		{
		case STATE_invite:
			this.stateFriend = STATE_invite;
			break;
		case STATE_friend:
			this.stateFriend = STATE_friend;
			break;
		case STATE_pending:
			this.stateFriend = STATE_pending;
			break;
		case STATE_occupy:
			this.statePvp = STATE_occupy;
			break;
		case STATE_occupied:
			this.statePvp = STATE_occupied;
			break;
		}
		
		// Runs after the switch, so it overrides whatever the state attribute said.
		if(Definations.instance!=null&&Definations.instance.govfriend != null &&
			this.id == Definations.instance.govfriend.id)
		{
			this.stateFriend = STATE_friend;
		}
		
		if(element.GetAttribute("C") != string.Empty)
		{
			this.campainProgress = int.Parse(element.GetAttribute("C"));
		}
		
		if(element.GetAttribute("P") != string.Empty)
		{
			this.pvpBatlesWon = int.Parse(element.GetAttribute("P"));
		}

		string neutral = element.GetAttribute("N");
		// Only "0" or "false" give false here; a missing N attribute counts as neutral and is
		// stored as "1".
		this.isNeutral = neutral == "0" || neutral == "false"? false:true; 
		
		
		if(element.GetAttribute("OC") != string.Empty)
		{
			this.occupiedCount = int.Parse(element.GetAttribute("OC"));
		}
		if(element.GetAttribute("SC") != string.Empty)
		{
			this.accumulativeSocialCount = int.Parse(element.GetAttribute("SC"));
		}
		
		
		if(element.GetAttribute("tax") != string.Empty)
		{
			this.tax = int.Parse(element.GetAttribute("tax"));
		}
		
	}
	
	public Player()
	{		
	}
	
	 
	#region get set
	/// <summary>
	/// Once Definations.instance.govfriend is set, the government friend's name is shown
	/// localized and cannot be changed.
	/// </summary>
	[XmlIgnore]
	public string _name
	{
		get{
			if(Definations.instance.govfriend != null && this.name == Definations.instance.govfriend.name)
			{
				return Localization.instance.Get("govfriend_name");
			}
			else
			{
				return name;	
			}			
		}
		set
		{
			if(this.name == Definations.instance.govfriend.name)
			{
				return;
			}
			name = value;
		}
	}
	
	
	[XmlIgnore]
	public DateTime gone
    {
        get
        {
            return  new System.DateTime(621355968000000000L + Utility.longExp10000000(gone_ticks));
        }
        set
        {
            gone_ticks = Utility.longExpMinus10000000(value.Ticks - 621355968000000000L);
        }
    }
	
	/// <summary>
	/// Uses the time attribute, converted the same way as gone.
	/// </summary>
	[XmlIgnore]
	public DateTime loottime
    {
        get
        {
            return  new System.DateTime(621355968000000000L + Utility.longExp10000000(this.time));
        }
        set
        {
            this.time = Utility.longExpMinus10000000(value.Ticks - 621355968000000000L);
        }
    }
	
	[XmlIgnore]
	public bool isNeutral
	{
		get
		{
			return "0"==_isNeutral ? false : true;
		}
		set
		{
			_isNeutral = value? "1" : "0";
		}
	}
	
	#region neutral states operation
	/// <summary>
	/// Time left until six hours after loottime, formatted by Utility.transformDateFormat;
	/// "00:00:00" once that point has passed.
	/// </summary>
	public string getLeftTime()
	{
		var time = this.loottime + new TimeSpan(6,0,0) - System.DateTime.UtcNow;
		if(time.Ticks >  0)
		{			
			string leftTime  = Utility.transformDateFormat(time);
			return leftTime;
		}
		return "00:00:00";		
	}
	
	/// <summary>
	/// The new NeutralState starts as IDLE, the enum's first value, until the reply arrives. On a
	/// network error only the error is dumped and no notification is posted.
	/// </summary>
	public void initNeutralState()
	{
		this.neutralState = new NeutralState();
		HTTPHelper.instance.submitCheckNeutral(this.id,new WebRequest.WebRequestFinishedDelegate((WebRequest req)=>
           	{
               	if (req.www.error != null)
               	{   
                   	HTTPClientManager.dumpError(req);
               	}
               	else
               	{
                  	var doc = WebUtils.parseDoc(req.www.text);
					if(null == doc)
					{
						Log.Debug("no return data");
						NotificationCenter.DefaultCenter.PostNotification(null,"FinishInitNeutralState");
						return;
					}
						
					var codeNode = WebUtils.getTagFromElement(doc.DocumentElement,"code");
					if(null == codeNode)
					{
						Log.Debug("no code");
					}
						
					Log.Debug("code="+(null == codeNode ? string.Empty : codeNode.InnerText));
					
					// "free" maps to IDLE, "enable" to NEUTRAL (and sets isNeutral), and any other
					// type to FROZEN; expire is stored as raw compact ticks. Without the tag, the
					// state and isNeutral stay as they were.
					var neutralNode = WebUtils.getTagFromElement(doc.DocumentElement,"neutral");
					if(null != neutralNode)
					{
						isNeutral = false;
						string type = neutralNode.Attributes["type"].Value;
						switch(type )
						{
							case "free":
								this.neutralState.s_state = NeutralState.STATE.IDLE;
								break;
							case "enable":
								this.neutralState.s_state = NeutralState.STATE.NEUTRAL;	
								this.isNeutral = true;
								break;
							default:
								this.neutralState.s_state = NeutralState.STATE.FROZEN;
								break;
						}
						this.neutralState.s_neutralTill_ticks = long.Parse(neutralNode.Attributes["expire"].Value);
					}
					
					
					NotificationCenter.DefaultCenter.PostNotification(null,"FinishInitNeutralState");
               	}
				
           	}));
	}
	#endregion
	
	[XmlIgnore]
	public int Avatar
	{
		get
		{
			return avatarId;
		}
		set
		{
			this.avatarId = value;
		}
	}
	
	[XmlIgnore]
	public Vector2 pos
	{
		get
		{
			return new Vector2(x,y);
		}
		set
		{
			// Fractional coordinates are truncated toward zero.
			this.x = (int)value.x;
			this.y = (int)value.y;
		}
	}
	
	
	public int lv
	{
		get
		{
			return  Definations.instance.getLevelByXP(this.xp);
		}
	}
	
	public NeutralState neutral
	{
		get
		{
			return this.neutralState;
		}
		set
		{
			this.neutralState = value;
		}
	}
	
	#endregion
	
	/// <summary>
	/// The hash depends only on id.
	/// </summary>
	public override int GetHashCode()
	{
        return this.id.GetHashCode();
    }
	
	public override string ToString()
	{
		return "["+this.id+"]"+this._name+" statePvp="+statePvp+" pos="+this.pos+" stateFriend="+stateFriend+" loots="+loots+" gone_ticks="+gone_ticks + " gone="+gone+" time="+time+" loottime="+loottime+" campainProgress="+campainProgress+" pvpBatlesWon="+pvpBatlesWon+" neutral="+neutral+" occupiedCount="+occupiedCount+" accumulativeSocialCount="+accumulativeSocialCount+" isNeutral="+isNeutral+" avatarId="+avatarId;
	}
	
}
