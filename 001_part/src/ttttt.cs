/*
 * Start spawns five HeadBalloon instances, each showing a different balloon type. It lines them up
 * at y 100 from x 200 to x 600, 100 units apart. The loop runs once, so i is 0 and the i * 0.1
 * offset adds nothing to y. test1 shows six amount labels in a row instead.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ttttt : MonoBehaviour
{
	public virtual void  Start (){
		CommonOutputDef _outDef = null;
		HeadBalloon _headBolloon = null;
		
		// The prefab is loaded once, then instantiated five times. Each copy's script is fetched
		// by name and cast to HeadBalloon.
		GameObject balloon = (GameObject)Resources.Load("headicon/HeadBalloon"); 
		for(int i = 0; i < 1; i++)
		{
			_headBolloon = (HeadBalloon)Instantiate(balloon).GetComponent("HeadBalloon");
			_outDef = new CommonOutputDef(null);
			_outDef.xp = 100;
			_outDef.res1 = 19;
			_headBolloon.showBalloon("BALLOON_RES", "res0");
			{ Vector3 _pos = _headBolloon.transform.position; _pos.x = 200; _headBolloon.transform.position = _pos; }
			{ Vector3 _pos = _headBolloon.transform.position; _pos.y = 100 + i * 0.1f; _headBolloon.transform.position = _pos; }
			
			_headBolloon = (HeadBalloon)Instantiate(balloon).GetComponent("HeadBalloon");
			_outDef = new CommonOutputDef(null);
			_outDef.xp = 100;
			_outDef.res2 = 22;
			_headBolloon.showBalloon("BALLOON_FU", "FU0");
			{ Vector3 _pos = _headBolloon.transform.position; _pos.x = 300; _headBolloon.transform.position = _pos; }
			{ Vector3 _pos = _headBolloon.transform.position; _pos.y = 100 + i * 0.1f; _headBolloon.transform.position = _pos; }
			
			
			_headBolloon = (HeadBalloon)Instantiate(balloon).GetComponent("HeadBalloon");
			_outDef = new CommonOutputDef(null);
			_outDef.xp = 100;
			_outDef.res3 = 44;
			// The accessory and building balloons pass null as the second argument, while the
			// resource and FU balloons pass an ID.
			_headBolloon.showBalloon("BALLOON_ACC", null);
			{ Vector3 _pos = _headBolloon.transform.position; _pos.x = 400; _headBolloon.transform.position = _pos; }
			{ Vector3 _pos = _headBolloon.transform.position; _pos.y = 100 + i * 0.1f; _headBolloon.transform.position = _pos; }
			
			_headBolloon = (HeadBalloon)Instantiate(balloon).GetComponent("HeadBalloon");
			_outDef = new CommonOutputDef(null);
			_outDef.xp = 100;
			_outDef.coin = 99;
			_headBolloon.showBalloon("BALLOON_BUILDING", null);
			{ Vector3 _pos = _headBolloon.transform.position; _pos.x = 500; _headBolloon.transform.position = _pos; }
			{ Vector3 _pos = _headBolloon.transform.position; _pos.y = 100 + i * 0.1f; _headBolloon.transform.position = _pos; }
			
			_headBolloon = (HeadBalloon)Instantiate(balloon).GetComponent("HeadBalloon");
			_outDef = new CommonOutputDef(null);
			_outDef.xp = 100;
			_headBolloon.showBalloon("BALLOON_IDLE", null);
			{ Vector3 _pos = _headBolloon.transform.position; _pos.x = 600; _headBolloon.transform.position = _pos; }
			{ Vector3 _pos = _headBolloon.transform.position; _pos.y = 100 + i * 0.1f; _headBolloon.transform.position = _pos; }
				
		}
	}
	
	public virtual void  Update (){
	}
	
	public virtual void  test1 (){
		CommonOutputDef _outDef = null;
		
		_outDef = new CommonOutputDef(null);
		_outDef.xp = 100;
		_outDef.res0 = 19;
		_outDef.res1 = 19;
		_outDef.res2 = 19;
		_outDef.res3 = 19;
		
		// Each label shows 100 and sits at y 100, 100 units to the right of the one before,
		// running from coin at x 200 to res3 at x 700.
		HeadBalloonAmountLabel.show("coin", 100, new Vector3(200, 100, 0));
		HeadBalloonAmountLabel.show("xp", 100, new Vector3(300, 100, 0));
		HeadBalloonAmountLabel.show("res0", 100, new Vector3(400, 100, 0));
		HeadBalloonAmountLabel.show("res1", 100, new Vector3(500, 100, 0));
		HeadBalloonAmountLabel.show("res2", 100, new Vector3(600, 100, 0));
		HeadBalloonAmountLabel.show("res3", 100, new Vector3(700, 100, 0));
	}
}
