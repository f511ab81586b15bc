/*
 * Tracks progress through Definations' newbie bonus list: s_step is the current bonus index and
 * s_till the UTC time it becomes available, serialized as compact ticks. GoNext advances the step
 * and starts the next wait.
 */
using UnityEngine;
using System.Xml.Serialization;

public class NewbieBonusData : ModelBase
{
	[XmlAttribute("step")]
	public int s_step;
	
	[XmlAttribute("till")]
	public long s_till_ticks;
	
	public NewbieBonusData()
	{
		
	}
	[XmlIgnore]
	public System.DateTime s_till
    {
        get
        {
            return  new System.DateTime(621355968000000000L + Utility.longExp10000000(s_till_ticks));
        }
        set
        {
            s_till_ticks = Utility.longExpMinus10000000(value.Ticks - 621355968000000000L);
        }
    }
	
	[XmlIgnore]
	public System.TimeSpan lefttime
	{
		get
		{
			return this.s_till - System.DateTime.UtcNow;
		}
	}
		
	public string getLeftTime()
	{
		if(this.lefttime.Ticks >  0)
		{			
			string leftTime  = Utility.transformDateFormat(this.lefttime );
			return leftTime;
		}
		return "00:00:00";		
	}
	
	[XmlIgnore]
	public int Step
	{
		get
		{
			return s_step;
		}
	}
	
	[XmlIgnore]
	public bool HasMoreCandy
	{
		get
		{
			if(Definations.instance.newbieBonusList.Count == 0)
			{
				return false;
			}
			
			return s_step < Definations.instance.newbieBonusList.Count;
		}
	}
	
	
	[XmlIgnore]
	public bool IsCandyTime
	{
		get
		{	
			
			
			return this.lefttime.Ticks <= 0;
		}
	}
	
	/// <summary>
	/// Past the last entry s_step is pinned to the list count, which makes HasMoreCandy false. With
	/// 3 bonuses, a call at step 1 moves to step 2; a call at step 2 sets step 3 and returns false.
	/// </summary>
	public bool GoNext()
	{
		if (this.s_step+1 >= Definations.instance.newbieBonusList.Count)
		{
			s_step = Definations.instance.newbieBonusList.Count;
			return false;
		}
		else
		{
			NewbieBonusDef bonusInfo = Definations.instance.newbieBonusList[s_step+1];
			s_step++;
			s_till = System.DateTime.UtcNow + bonusInfo.time;
			return true;
		}
	}
	
	
}
