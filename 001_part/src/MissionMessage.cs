/*
 * Holds one mission event: a subtype plus either a target name and count, or a definition.
 */
using UnityEngine;

public class MissionMessage
{
	public string subtype ;
	public string targetName;
	public int count;
	public DefBase defbase;
	
	public MissionMessage(string type, string name, int num)
	{
		subtype = type;
		targetName = name;
		count = num;
	}
	
	public MissionMessage(string type, DefBase def)
	{
		subtype = type;
		defbase = def;
	}
}
