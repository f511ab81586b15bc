/*
 * Static helpers for mapping screen positions to the layout, formatting times and numbers, setting
 * text that has a shadow child, and rectangle math.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PelrotoUtilty : MonoBehaviour {
	
    [System.NonSerialized]
	static int WIDTH = 1024;
    [System.NonSerialized]
	static int HEIGHT = 768;
    [System.NonSerialized]
	static float r = Camera.main.orthographicSize*2/Screen.height;
    [System.NonSerialized]
	public static float logicW = Screen.width * r ;
    [System.NonSerialized]
	static float logicL = -(logicW-WIDTH)/2;
    [System.NonSerialized]
	static float logicR = WIDTH + (logicW-WIDTH)/2;
	
	
	
	public static Vector3 adjustMouse(Vector3 pos)
	{
		Vector3 a = pos;
		a.y = pos.y*r;
		a.x = Mathf.Lerp(logicL , logicR ,pos.x/Screen.width);
		return a;
	}
	
	/// <summary>
	/// Turns 90061 into "1d 1h 1m 1s"; zero or negative input matches no branch and returns null.
	/// </summary>
	public static string transformTimeFormat( int second) {
		string time = null;
		if (second >= 86400) {
			time = time + ((int) (second / 86400)) + "d ";
			second %= 86400;
		}
		
		if (second >= 3600) {
			time = time + ((int) (second / 3600)) + "h ";
			second %= 3600;
		}
		
		if (second >= 60) {
			time = time + ((int) (second / 60)) + "m ";
			second %= 60;
		}
		
		if (second > 0) {
			time = time + second + "s";
		}
		
		return time;
	}
	
	/**
	 * 射入数字字符串add","号。使3位数的连接的含有","的字符串返回。
	 */
	public static string addCommaToNumber( string numberStr ) {
		string a = numberStr;
		var items = new UnityScript.Lang.Array();
		string result = " ";
		int item_insert_index = 0;
		// Cuts three-digit groups from the right, so "1234567" gives "567", "234" and "1", which
		// are reversed and joined into " 1, 234, 567" with a leading space.
		for (int i=a.Length; i>0; i-=3) {
			if (i >= 3) {
				items[item_insert_index] = a.Substring(i-3, 3);
			}
			else {
				items[item_insert_index] = a.Substring(0, i);
			}
			item_insert_index++;
		}
		
		items.reverse();
		
		for (int j=0; j<items.length; j++) {
			result = result + ((j != items.length - 1) ?
				items[j] + ", " :
				items[j] );
		}
		return result;
	}
	
	public static void setTextWithShadow(SpriteText text , String str)
	{
		text.Text =str;
		// The first child must hold the shadow SpriteText, which gets the same value.
		SpriteText shadow = (SpriteText)text.gameObject.transform.GetChild(0).gameObject.GetComponent("SpriteText");
		shadow.Text = str;
	}
	
	public static void setSizeWithShadow(SpriteText text , float size)
	{
		text.SetCharacterSize(size);
		SpriteText shadow = (SpriteText)text.gameObject.transform.GetChild(0).gameObject.GetComponent("SpriteText");
		shadow.SetCharacterSize(size);
	}
	
	
	
	public static void setTextAlpha(SpriteText text , float alpha)
	{
		text.color.a = alpha;
		text.forceUpdate();
	}
	
	public static Vector2 clampVector2(Vector2 v, Vector2 min, Vector2 max)
	{
		return new Vector2(Mathf.Clamp (v.x , min.x , max.x) , Mathf.Clamp (v.y , min.y , max.y) );
	}
	
	public static bool isOverlap(Rect r1 , Rect r2)
	{
		// Rects that only share an edge do not count as overlapping.
		if(r2.xMin>=r1.xMax || r2.xMax<=r1.xMin ||r2.yMin>=r1.yMax ||r2.yMax<=r1.yMin )
			return false;
		else
			return true;
	}
	
	public static Rect createRect(Vector2 downRight , Vector2 size)
	{
		// downRight is treated as an inclusive corner, so (10,10) with size (4,4) starts at (7,7).
		return new Rect(downRight.x - size.x+1 ,downRight.y- size.y+1, size.x , size.y);
	}
	
	public virtual void Main () {
		
	}
}
