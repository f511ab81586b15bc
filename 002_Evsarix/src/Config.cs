/*
 * Holds public static tuning values: map border and expansion rectangles, start focus and zoom
 * limits per device group, count caps, an NPC id list, a click interval and a server address.
 */
using UnityEngine;

public class Config : MonoBehaviour
{
	/// <summary>
	/// Rect takes x, y, width, height, so the border spans x 59 to 163 and y 64 to 160.
	/// </summary>
	public static Rect OUTER_BORDER = new Rect(59f, 64f, 104f, 96f);
	
	/// <summary>
	/// Its 8 by 8 size matches EXPAND_SIZE and it sits inside OUTER_BORDER.
	/// </summary>
	public static Rect FIRST_EXPAND = new Rect(114f, 111f, 8f, 8f);
	public static Vector2 EXPAND_SIZE = new Vector2(8f, 8f);
	
	public static Vector2 ZOOM_FOCUS = new Vector2(0.5f, 0.7f);
	
	public static Vector2 OCCUPY_SIZE = new Vector2(6f, 6f);
	public static int MAX_SOCIAL_COUNT = 5;
	public static int MAX_OCCUPY_COUNT = 6;	
	
	public static Vector2 START_FOCUS = new Vector2(95f, 90f);
	/// <summary>
	/// Every device group below repeats this 1 start zoom and 0.8 to 1.6 range, differing only in
	/// start focus.
	/// </summary>
	public static float START_ZOOM = 1f;
	public static float ZOOM_MIN = 0.8f;
	public static float ZOOM_MAX = 1.6f;
	
	public static Vector2 START_FOCUS_IPONE = new Vector2(102f, 97f);
	public static float START_ZOOM_IPONE = 1f;
	public static float ZOOM_MIN_IPONE = 0.8f;
	public static float ZOOM_MAX_IPONE = 1.6f;
	
	public static Vector2 START_FOCUS_IPONE4 = new Vector2(102f, 97f);
	public static float START_ZOOM_IPONE4 = 1f;
	public static float ZOOM_MIN_IPONE4 = 0.8f;
	public static float ZOOM_MAX_IPONE4 = 1.6f;
	
	public static Vector2 START_FOCUS_IPONE5 = new Vector2(97, 90);
	public static float START_ZOOM_IPONE5 = 1f;
	public static float ZOOM_MIN_IPONE5 = 0.8f;
	public static float ZOOM_MAX_IPONE5 = 1.6f;
	
	public static Vector2 START_FOCUS_IPAD2 = new Vector2(97, 90);
	public static float START_ZOOM_IPAD2 = 1f;
	public static float ZOOM_MIN_IPAD2 = 0.8f;
	public static float ZOOM_MAX_IPAD2 = 1.6f;
	
	public static Vector2 START_FOCUS_NEWIPAD = new Vector2(97, 90);
	public static float START_ZOOM_NEWIPAD = 1f;
	public static float ZOOM_MIN_NEWIPAD = 0.8f;
	public static float ZOOM_MAX_NEWIPAD = 1.6f;

    /// <summary>
    /// Ids are held as strings.
    /// </summary>
    public static string[] NPC_ID_LIST = {"90", "93", "141", "303", "152" };

	public static float NOT_REPART_CLICK_TIME = 0.5f;
	public static string SERVER_URL = "http://127.0.0.1:8080/";
}
