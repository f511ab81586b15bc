/*
 * Saved mission progress: the active missions, a comma-separated string of finished ids, and login
 * bookkeeping. finished is a cache parsed from that string on first use, and Finish and
 * RemoveFinishedOne keep both forms in step.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class MissionData {

	[XmlArray("mission")]
	public List<Mission> s_missions = new List<Mission>();

	[XmlAttribute("totrial")]
	public int s_totrial;

	[XmlAttribute("loginDate")]
	public DateTime date;

	[XmlAttribute("finished")]
	public string  s_finished = string.Empty;

	[XmlAttribute("fbid")]
	public string fbid;

	[XmlAttribute("lgTimes")]
	public int s_lgTimes;

	[XmlIgnore]
	private List<string> list_finished = new List<string>();
	
	[XmlIgnore]
	public List<string> finished {
		get {
			// Reparses whenever the cache is empty but the string isn't.
			if (list_finished.Count == 0 && string.Empty != s_finished) {
				list_finished.AddRange(s_finished.Split(new char[] { ',' }));
			}
			return list_finished; 
		}
	}

	public MissionData ()
	{
	
	}

	public bool IsInCurrentMissionList(Mission mis) {
		for (int i = 0; i < s_missions.Count; i ++) {
			if (mis.s_ID == s_missions [i].s_ID) {
				return true;
			}
		}
		return false;
	}

	public bool IsInCurrentMissionList(string misId) {
		for (int i = 0; i < s_missions.Count; i ++) {
			if (misId == s_missions [i].s_ID) {
				return true;
			}
		}
		return false;
	}
	
	public bool IsFinished (string id) 
	{
		if (finished.IndexOf (id) != -1) {
			return true;
		}
		return false;
	}
	
	public void Finish (Mission mis) 
	{
		s_missions.Remove (mis);
        // Reading finished first fills the cache from the old string, so the new id is added
        // exactly once to each form.
        finished.Add(mis.s_ID);
        s_finished += (string.Empty == s_finished) ? mis.s_ID : "," + mis.s_ID;
	}
	
	public void RemoveFinishedOne(string id)
	{
		if (IsFinished(id))
		{
			// The entry is removed from the cached list and the string is rebuilt from it.
			finished.RemoveAll(f => f == id);
			// Rebuilt from the cache, which no longer holds any copy of the id.
			s_finished = string.Join(",", finished.ToArray());
		}
	}

	public void addMission (Mission mis) {
		s_missions.Add (mis);
	}

	public void insertMission (int index, Mission mis) {
		s_missions.Insert (index, mis);
	}

	public void removeMission (Mission mis) {
		Finish (mis);
	}
	
	public Mission getMissionByID (string id) {
		for (int i = 0; i < s_missions.Count; i ++) {
			if (id == s_missions [i].s_ID) {
                Log.Debug("&&" + i);
				return s_missions [i];
			}
		}
		// A finished id yields a fresh Mission built from its definition and not stored in the
		// list; unknown ids give null.
		return IsFinished (id) ? new Mission (id) : null;
	}
}
