/*
 * Keeps a per-player encrypted local log of today's social actions. Each entry holds the other
 * player's ID, a build or order sequence ID and a local timestamp. The singleton loads the file on
 * first access and drops entries not from today. addRecord saves after each addition. inHistory
 * and checkBuildingOrderCanSocial use the log to refuse acting twice on one sequence ID.
 * getSocialCount counts entries per player from a cached table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class SocialLocalData
{
	[XmlAttribute("playerid")]
	public string playerID;
	[XmlAttribute("seqid")]
	public string seqID;
	[XmlAttribute("timestemp")]
	public DateTime timeStemp;

	public SocialLocalData()
	{
	}

	public SocialLocalData(string playerID, string seqID)
	{
		this.playerID = playerID;
		this.seqID = seqID;
		timeStemp = DateTime.Now;
	}
}

public class SocialLocalDataManager
{
	[XmlArray("footprints")]
	[XmlArrayItem("fp")]
	public List<SocialLocalData> list = new List<SocialLocalData>();
	[XmlIgnore]
	private Hashtable socialCountHash = new Hashtable();
	[XmlIgnore]
	private bool socialCountDirty = true;

	private static SocialLocalDataManager _instance = null;

	private static string path()
	{
		return Utility.basePath + "/SocialLocalData_" + Account.instance.player_id + ".xml";
	}

	/// <summary>
	/// A file that fails to decrypt or parse is logged and replaced with an empty log, which the
	/// next save writes over.
	/// </summary>
	public static SocialLocalDataManager instance
	{
		get
		{
			if (_instance == null)
			{
				if (File.Exists(path()))
				{
					try
					{
						_instance = SaveUtils.DecryptAndDeserialize<SocialLocalDataManager>(path());
					}
					catch (Exception e)
					{
						Log.DebugError(e);
						_instance = new SocialLocalDataManager();
					}
					_instance.dateFilter();
				}
				else
				{
					_instance = new SocialLocalDataManager();
				}
			}
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	/// <summary>
	/// Keeps only entries whose month and day match the current local date; the year is not
	/// compared. It walks backward so removals don't shift entries still to be checked.
	/// </summary>
	private void dateFilter()
	{
		for (int i = list.Count - 1; i >= 0; i--)
		{
			SocialLocalData data = list[i];
			DateTime stamp = data.timeStemp;
			if (DateTime.Now.Month == stamp.Month && DateTime.Now.Day == stamp.Day)
			{
				continue;
			}
			list.Remove(data);
		}
	}

	public void save()
	{
		SaveUtils.EncryptAndSerialize<SocialLocalDataManager>(path(), this);
	}

	public void addRecord(string playerID, string seqID)
	{
		dateFilter();
		list.Add(new SocialLocalData(playerID, seqID));
		save();
		socialCountDirty = true;
	}

	public bool inHistory(string seqID)
	{
		dateFilter();
		foreach (SocialLocalData data in list)
		{
			if (data.seqID == seqID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A building under construction is checked by its build seq_id, and a producing or mature one
	/// by its production seq_id. Any other state refuses the action.
	/// </summary>
	public bool checkBuildingOrderCanSocial(Building building)
	{
		dateFilter();
		if (building.state == Building.STATE.BUILDING)
		{
			string buildSeqId = building.s_buildState.seq_id;
			return !inHistory(buildSeqId);
		}
		if (building.state == Building.STATE.PRODUCTING || building.state == Building.STATE.MATURE)
		{
			string productionSeqId = building.s_productionState.seq_id;
			return !inHistory(productionSeqId);
		}
		return false;
	}

	/// <summary>
	/// The table is rebuilt from the whole list only while marked dirty: at creation and after
	/// addRecord.
	/// </summary>
	public int getSocialCount(string playerID)
	{
		if (socialCountDirty)
		{
			socialCountHash.Clear();
			foreach (SocialLocalData data in list)
			{
				if (socialCountHash.ContainsKey(data.playerID))
				{
					int count = (int)socialCountHash[data.playerID];
					socialCountHash[data.playerID] = count + 1;
				}
				else
				{
					socialCountHash.Add(data.playerID, 1);
				}
			}
			socialCountDirty = false;
		}
		if (socialCountHash.ContainsKey(playerID))
		{
			return (int)socialCountHash[playerID];
		}
		return 0;
	}
}
