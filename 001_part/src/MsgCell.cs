/*
 * Shows one GameMsg as a list row. setData stores the message and fills the body text and category
 * icon. The button's delete message hands that same message back through callBackEvent, to
 * whichever object assigned it.
 */
using UnityEngine;

[System.Serializable]
public class MsgCell : MonoBehaviour
{
	public tk2dSprite topicSprite;
	public SpriteText bodyText;
	public tk2dSprite typeSprite;
	public tk2dButton btn;
	public System.Action<GameMsg> callBackEvent;
	public GameMsg gameMsg;
	public  virtual void Start ()
	{
	}

	public  virtual void Update ()
	{
	}

	public  virtual void setData (GameMsg data)
	{
		gameMsg = data;
		showMsgCell ();
	}

	public  virtual void showMsgCell ()
	{
		btn.messageName = "onDeleteBtn";
		bodyText.Text = gameMsg.formattedString;
		// The icon is looked up by the category name with "Icon" appended.
		typeSprite.spriteId = typeSprite.GetSpriteIdByName (gameMsg.category + "Icon");
	}

	public  virtual void onDeleteBtn ()
	{
		if (callBackEvent != null) callBackEvent (gameMsg);

	}

	public  virtual void showPlayerInfoCell ()
	{
		btn.messageName = "onAddFBtnsds";
	}

	public  virtual void onAddFBtn ()
	{

	}

	public  virtual void onVisitFBtn ()
	{

	}

	public  virtual void Main ()
	{
	}

}
