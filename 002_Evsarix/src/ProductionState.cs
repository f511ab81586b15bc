/*
 * Tracks one building's production order through the idle, producing, mature and harvest states,
 * charging resources when an order starts and reporting each step to the server over HTTP. produce
 * picks an order from the building's level definition, deducts its cost, sets the finish time and
 * posts the order; the reply then supplies the seq_id that later accelerate and harvest requests
 * send. updateState works out the state from the finish time and writes a status text into the
 * building's build state. Harvest paths build their request before clearState, because clearState
 * empties the seq_id the request reads. Crop orders cost and yield only coin: nothing is charged
 * up front, and they pay out the net coin instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Instances are XML-serialized, but building and orderIndex are ignored. building must be assigned
/// before any member that reads it is called, and orderIndex is rebuilt after loading.
/// </summary>
public class ProductionState : ModelBase
{
	public delegate void OrderHanlderDelegate(string typeID);

	/// <summary>
	/// BUSY and REAP share the values of PRODUCTING and MATURE, so either name matches the same
	/// state.
	/// </summary>
	public enum STATE
	{
		IDLE = 0,
		PRODUCTING = 1,
		MATURE = 2,
		HARVEST_IN_TRANSITION = 3,
		BUSY = PRODUCTING, REAP = MATURE,
	}

	[XmlAttribute("seq_id")]
	public string seq_id;
	/// <summary>
	/// Finish time as stored, not raw DateTime ticks. s_productTill converts it,
	/// submitProduceDelegate overwrites it with the server's time attribute, and socialAccelerate
	/// replaces it outright.
	/// </summary>
	[XmlAttribute("till")]
	public long s_productTill_ticks;
	[XmlIgnore]
	public Building building;
	[XmlAttribute("state")]
	public STATE state;
	/// <summary>
	/// No Xml attribute is applied, so XmlSerializer writes this public field as a child element.
	/// updateState sets it just before starting an automatic order.
	/// </summary>
	public bool isNeedDestroySpeedUpDlg;
	[XmlAttribute("order_id")]
	public string s_orderID = string.Empty;
	/// <summary>
	/// -1 means no order is picked. After loading it stays -1 until updateState or produce resolves
	/// it from s_orderID. returnResources and getRealOutput branch on it.
	/// </summary>
	[XmlIgnore]
	public int orderIndex = -1;

	public event OrderHanlderDelegate onHarvestEvent;

	/// <summary>
	/// Both directions share the same fixed tick offset. The stored value is the scaled difference
	/// from that offset, passed through the two Utility helpers.
	/// </summary>
	[XmlIgnore]
	public DateTime s_productTill
	{
		get
		{
			return new DateTime(621355968000000000L + Utility.longExp10000000(s_productTill_ticks));
		}
		set
		{
			s_productTill_ticks = Utility.longExpMinus10000000(value.Ticks - 621355968000000000L);
		}
	}

	[XmlIgnore]
	public TimeSpan lefttime
	{
		get
		{
			return s_productTill - DateTime.UtcNow;
		}
	}

	[XmlIgnore]
	public bool CanAccelerate
	{
		get
		{
			return Game.instance.myNation.s_basicInfo.s_cash >= CashNeed;
		}
	}

	[XmlIgnore]
	public int CashNeed
	{
		get
		{
			float discount = lefttime.TotalHours <= 2d ? 1f : lefttime.TotalHours <= 4d ? 0.8f : 0.6f;
			return Mathf.CeilToInt((float)(lefttime.TotalMinutes / Global.minsPerCash * discount));
		}
	}

	[XmlIgnore]
	public CommonCostDef Cost
	{
		get
		{
			int index = _getOrderIndex(building.def.levels[building.s_lv], s_orderID);
			return building.def.levels[building.s_lv].orders[index]._cost;
		}
	}

	/// <summary>
	/// Charges CashNeed, moves the finish time to now and saves before the request goes out, so
	/// locally the order counts as finished while the request is pending. CashNeed is evaluated
	/// again after the check, with a later clock.
	/// </summary>
	public bool accelerate()
	{
		if (!CanAccelerate)
		{
			return false;
		}
		CommonCostDef cost = building.def.levels[building.s_lv].orders[orderIndex]._cost;
		AnalyticsReporter.reportEvent("ORDER_ACCELERATE", "orderID", s_orderID);
		Game.instance.myNation.s_basicInfo.s_cash -= CashNeed;
		s_productTill = DateTime.UtcNow;
		Game.instance.save(true, "INFO", false);
		submitAccelerateProduce();
		return true;
	}

	/// <summary>
	/// Sets the stored finish value to the given one, which must already be in the stored form. The
	/// difference is only logged; nothing is charged or sent.
	/// </summary>
	public void socialAccelerate(long time)
	{
		long diffTime = s_productTill_ticks - time;
		Log.Debug("socialAccelerate seq_id=" + seq_id + " diffTime=" + diffTime / 60f + " min");
		s_productTill_ticks = time;
	}

	/// <summary>
	/// Resets every order field to its idle default, including seq_id, so any request needing the
	/// sequence ID must be built before this runs.
	/// </summary>
	private void clearState()
	{
		s_orderID = string.Empty;
		state = STATE.IDLE;
		orderIndex = -1;
		s_productTill_ticks = 0L;
		seq_id = string.Empty;
	}

	/// <summary>
	/// Posts a harvest request for the current seq_id, then clears the order. Nothing is refunded
	/// here. orderIndex must be valid, since it indexes the orders list.
	/// </summary>
	public void cancel()
	{
		submitHarvestProduce();
		CommonCostDef cost = building.def.levels[building.s_lv].orders[orderIndex]._cost;
		clearState();
		state = STATE.IDLE;
		building.s_buildState.desc = "idle";
	}

	/// <summary>
	/// Returns early during a two-step harvest so the transition state is kept. With no order, or
	/// for a type ID starting with "OB", it starts the level's first order when the definition
	/// auto-produces and the player is at home, and otherwise returns. It then sets PRODUCTING or
	/// MATURE from the time left.
	/// </summary>
	public void updateState()
	{
		if (state == STATE.HARVEST_IN_TRANSITION)
		{
			return;
		}
		BuildingDef def = _getDef();
		BuildingLevelDef levelDef = def.levels[building.s_lv];
		if (string.Empty == s_orderID || building.s_typeID.StartsWith("OB"))
		{
			if (def.autoProducing && Game.instance.atHome())
			{
				isNeedDestroySpeedUpDlg = true;
				produce(null);
			}
			else
			{
				return;
			}
		}
		// orderIndex is not serialized, so the first update after loading rebuilds it from the
		// saved order ID.
		if (orderIndex == -1)
		{
			orderIndex = _getOrderIndex(levelDef, s_orderID);
		}
		CommonCostDef cost = levelDef.orders[orderIndex]._cost;
		// A time left of exactly zero or less counts as mature.
		if (lefttime.Ticks > 0L)
		{
			state = STATE.PRODUCTING;
			building.s_buildState.desc = "produce : " + levelDef.orderIDs[orderIndex] + "\nleft:" + lefttime;
		}
		else
		{
			state = STATE.MATURE;
			building.s_buildState.desc = "mature";
		}
	}

	/// <summary>
	/// The social request reads seq_id, so it is sent before clearState wipes it.
	/// </summary>
	public void socialHarvest()
	{
		state = STATE.IDLE;
		building.s_buildState.desc = "idle";
		submitSocialHarvestProduce();
		clearState();
	}

	public void GB_RB_Harvest()
	{
		state = STATE.IDLE;
		building.s_buildState.desc = "idle";
		submitHarvestProduce();
		clearState();
	}

	/// <summary>
	/// HARVEST_IN_TRANSITION makes updateState leave the order alone. MB_Harvest_step2 then
	/// completes the harvest, or MB_Harvest_cancel restores MATURE.
	/// </summary>
	public void MB_Harvest_step1()
	{
		state = STATE.HARVEST_IN_TRANSITION;
		building.s_buildState.desc = "HARVEST_IN_TRANSITION";
	}

	public void MB_Harvest_cancel()
	{
		state = STATE.MATURE;
		building.s_buildState.desc = "mature";
	}

	/// <summary>
	/// Completes the two-step harvest the way GB_RB_Harvest does: request first, then clearState.
	/// </summary>
	public void MB_Harvest_step2()
	{
		state = STATE.IDLE;
		building.s_buildState.desc = "idle";
		submitHarvestProduce();
		clearState();
	}

	/// <summary>
	/// Throws unless idle, and a null orderId selects the level's first order. For a crop the coin
	/// cost is dropped, and _checkCost throws before anything is deducted if resources fall short.
	/// State is saved before the server call, and seq_id stays empty until submitProduceDelegate
	/// fills it.
	/// </summary>
	public void produce(string orderId)
	{
		Log.Debug("------produce, orderID = " + orderId + " building.typeID=" + building.s_typeID);
		if (state != STATE.IDLE)
		{
			throw new Exception("illegal state exception, state=" + state);
		}
		BuildingDef def = _getDef();
		orderIndex = _getOrderIndex(def.levels[building.s_lv], orderId);
		CommonCostDef cost;
		if (isCrop(def.levels[building.s_lv].orders[orderIndex]._cost, def.levels[building.s_lv].orders[orderIndex]._output))
		{
			cost = resetCost(def.levels[building.s_lv].orders[orderIndex]._cost);
		}
		else
		{
			cost = def.levels[building.s_lv].orders[orderIndex]._cost;
		}
		_checkCost(cost);
		Game.instance.myNation.s_basicInfo.sub(cost);
		s_orderID = def.levels[building.s_lv].orderIDs[orderIndex];
		// cost.time is added to the current UTC time. The server's reply later replaces this
		// value.
		s_productTill = DateTime.UtcNow + cost.time;
		state = STATE.PRODUCTING;
		Game.instance.save(true, "INFO", false);
		submitProduce();
		AnalyticsReporter.reportEvent("Order_COMMIT", "orderID", s_orderID);
	}

	public void returnResources()
	{
		CommonCostDef cost;
		// With no order picked, the building level's own cost is refunded instead; a crop order
		// refunds only what produce took from it.
		if (orderIndex >= 0)
		{
			cost = building.def.levels[building.s_lv].orders[orderIndex]._cost;
			if (isCrop(cost, building.def.levels[building.s_lv].orders[orderIndex]._output))
			{
				cost = resetCost(cost);
			}
		}
		else
		{
			cost = building.def.levels[building.s_lv].cost;
		}
		Game.instance.myNation.s_basicInfo.returnResources(cost);
	}

	private BuildingDef _getDef()
	{
		BuildingDef def = Definations.instance.getBuildingDef(building.s_typeID);
		if (def == null)
		{
			throw new Exception("why no def ?");
		}
		return def;
	}

	/// <summary>
	/// A null orderId maps to index 0. An ID that getIndexById cannot find (-1) throws.
	/// </summary>
	private int _getOrderIndex(BuildingLevelDef lvDef, string orderId)
	{
		int index = orderId != null ? lvDef.getIndexById(orderId) : 0;
		if (index == -1)
		{
			throw new Exception("why no exist orderId? Type: " + building.s_typeID + ", orderId: " + s_orderID);
		}
		return index;
	}

	/// <summary>
	/// Logs each missing resource with the amount checkCost reported, then throws. On success it
	/// changes nothing; the deduction is left to the caller.
	/// </summary>
	private void _checkCost(CommonCostDef cost)
	{
		Hashtable missing = new Hashtable();
		if (!Game.instance.myNation.s_basicInfo.checkCost(cost, missing))
		{
			foreach (string key in missing.Keys)
			{
				Log.Debug("[" + key + "] need : " + missing[key]);
			}
			throw new Exception("why not enough res?");
		}
	}

	/// <summary>
	/// With no order picked it returns an empty output. A crop yields its net coin. Any other order
	/// returns the definition's own output object.
	/// </summary>
	public CommonOutputDef getRealOutput()
	{
		BuildingDef def = _getDef();
		if (orderIndex == -1)
		{
			return new CommonOutputDef();
		}
		CommonOutputDef output;
		if (isCrop(def.levels[building.s_lv].orders[orderIndex]._cost, def.levels[building.s_lv].orders[orderIndex]._output))
		{
			output = resetOutput(def.levels[building.s_lv].orders[orderIndex]._cost, def.levels[building.s_lv].orders[orderIndex]._output);
		}
		else
		{
			output = def.levels[building.s_lv].orders[orderIndex]._output;
		}
		return output;
	}

	/// <summary>
	/// For resource orders the reward is level plus 2, so level 3 gives 5. Coin orders give a flat
	/// 50. xp is always 1, so an order of unknown type yields xp alone.
	/// </summary>
	public CommonOutputDef getHelpOutput()
	{
		CommonOutputDef output = new CommonOutputDef();
		switch (getResOrderType())
		{
		case "res0":
			output.res0 = building.s_lv + 2;
			break;
		case "res1":
			output.res1 = building.s_lv + 2;
			break;
		case "res2":
			output.res2 = building.s_lv + 2;
			break;
		case "res3":
			output.res3 = building.s_lv + 2;
			break;
		case "coin":
			output.coin = 50;
			break;
		}
		output.xp = 1;
		return output;
	}

	public string getOrderID()
	{
		return s_orderID;
	}

	/// <summary>
	/// Checks res0, res1, res2, res3, then coin, and names the first positive one, so an output
	/// with several positive fields reports only the earliest. It logs and returns null when the
	/// output is null or no field is positive.
	/// </summary>
	public string getResOrderType()
	{
		CommonOutputDef output = getRealOutput();
		if (output == null)
		{
			Log.DebugError("NO output def for :" + getOrderID());
			return null;
		}
		if (output.res0 > 0)
		{
			return "res0";
		}
		if (output.res1 > 0)
		{
			return "res1";
		}
		if (output.res2 > 0)
		{
			return "res2";
		}
		if (output.res3 > 0)
		{
			return "res3";
		}
		if (output.coin > 0)
		{
			return "coin";
		}
		Log.DebugError("output def for :" + getOrderID() + " =" + output.res0 + "," + output.res1 + "," + output.res2 + "," + output.res3 + "," + output.coin);
		return null;
	}

	public string getFUOrderType()
	{
		return getOrderID();
	}

	private void submitProduce()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("player_id", Account.instance.player_id);
		param.Add("building_id", building.uid);
		param.Add("prod_id", s_orderID);
		WebRequest req = WebRequest.GenerateRequest("General/submitProduce", param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(submitProduceDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}

	/// <summary>
	/// On code 0 it takes seq_id and the time attribute from the first order element. long.Parse
	/// throws if time is not a number. HTTP errors and non-zero codes are only logged, and seq_id
	/// is left unchanged.
	/// </summary>
	private void submitProduceDelegate(WebRequest req)
	{
		if (req.www.error != null)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			XmlDocument doc = WebUtils.parseDoc(req.www.text);
			XmlElement code = WebUtils.getTagFromElement(doc.DocumentElement, "code");
			if (code.InnerXml != "0")
			{
				Log.DebugError("error");
			}
			else
			{
				XmlNodeList orders = doc.DocumentElement.GetElementsByTagName("order");
				if (orders.Count != 1)
				{
					Log.DebugError("error order count");
				}
				XmlElement order = (XmlElement)orders[0];
				Log.Debug("<order>" + order.GetAttribute("seq_id") + " " + order.GetAttribute("typeID") + " " + order.GetAttribute("time") + " " + order.GetAttribute("buildingId"));
				seq_id = order.GetAttribute("seq_id");
				s_productTill_ticks = long.Parse(order.GetAttribute("time"));
				Log.Debug("s_productTill=" + s_productTill);
			}
		}
	}

	/// <summary>
	/// friend_id is the owner of the nation being viewed. The reply handler only logs failures.
	/// </summary>
	public void submitSocialAccelerateProduce()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("player_id", Account.instance.player_id);
		param.Add("friend_id", Game.instance.currentNation.s_owner.id);
		param.Add("seq_id", seq_id);
		WebRequest req = WebRequest.GenerateRequest("General/socialAccelerateProduce", param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(socialAccelerateProduceDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}

	private void socialAccelerateProduceDelegate(WebRequest req)
	{
		if (req.www.error != null)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			XmlDocument doc = WebUtils.parseDoc(req.www.text);
			XmlElement code = WebUtils.getTagFromElement(doc.DocumentElement, "code");
			if (code.InnerXml != "0")
			{
				Log.DebugError("error");
			}
		}
	}

	public void submitAccelerateProduce()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("player_id", Account.instance.player_id);
		param.Add("seq_id", seq_id);
		WebRequest req = WebRequest.GenerateRequest("General/accelerateProduce", param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(accelerateProduceDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}

	private void accelerateProduceDelegate(WebRequest req)
	{
		if (req.www.error != null)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			XmlDocument doc = WebUtils.parseDoc(req.www.text);
			XmlElement code = WebUtils.getTagFromElement(doc.DocumentElement, "code");
			if (code.InnerXml != "0")
			{
				Log.DebugError("error");
			}
		}
	}

	/// <summary>
	/// Nothing is sent when the viewed nation belongs to the government friend.
	/// </summary>
	public void submitSocialHarvestProduce()
	{
		if (Game.instance.currentNation.s_owner.id == Definations.instance.govfriend.id)
		{
			return;
		}
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("player_id", Account.instance.player_id);
		param.Add("friend_id", Game.instance.currentNation.s_owner.id);
		param.Add("seq_id", seq_id);
		WebRequest req = WebRequest.GenerateRequest("General/socialHarvestProduce", param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(socialHarvestProduceDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}

	private void socialHarvestProduceDelegate(WebRequest req)
	{
		if (req.www.error != null)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			XmlDocument doc = WebUtils.parseDoc(req.www.text);
			XmlElement code = WebUtils.getTagFromElement(doc.DocumentElement, "code");
			if (code.InnerXml != "0")
			{
				Log.DebugError("error");
			}
		}
	}

	/// <summary>
	/// Sends whatever seq_id holds at call time, so callers run it before clearState.
	/// </summary>
	public void submitHarvestProduce()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("player_id", Account.instance.player_id);
		param.Add("seq_id", seq_id);
		WebRequest req = WebRequest.GenerateRequest("General/harvestProduce", param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(harvestProduceDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}

	private void harvestProduceDelegate(WebRequest req)
	{
		if (req.www.error != null)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			XmlDocument doc = WebUtils.parseDoc(req.www.text);
			XmlElement code = WebUtils.getTagFromElement(doc.DocumentElement, "code");
			if (code.InnerXml != "0")
			{
				Log.DebugError("error");
			}
		}
	}

	/// <summary>
	/// Order names starting with "GO" are replaced by the building's name, and an empty name gives
	/// null. seconds is negative when the state is still PRODUCTING after the finish time.
	/// </summary>
	public Hashtable getLocalNotificationInfo()
	{
		if (state == STATE.PRODUCTING)
		{
			string name = building.def.levels[building.s_lv].orders[orderIndex]._name;
			name = name.StartsWith("GO") ? building.Name : name;
			if (name == null || name == string.Empty)
			{
				return null;
			}
			Hashtable info = new Hashtable();
			info.Add("name", name);
			info.Add("seconds", (float)(lefttime.TotalMilliseconds / 1000d));
			return info;
		}
		return null;
	}

	/// <summary>
	/// A crop needs positive coin in both cost and output. Any res0–res3 in either one overrides
	/// the coin test.
	/// </summary>
	public bool isCrop(CommonCostDef cost, CommonOutputDef output)
	{
		bool crop = false;
		if (cost.coin > 0 && output.coin > 0)
		{
			crop = true;
		}
		if (cost.res0 > 0 || cost.res1 > 0 || cost.res2 > 0 || cost.res3 > 0 || output.res1 > 0 || output.res2 > 0 || output.res3 > 0 || output.res0 > 0)
		{
			crop = false;
		}
		return crop;
	}

	/// <summary>
	/// A crop costing 100 coin and yielding 150 gives 50 here. Only coin and xp are set.
	/// </summary>
	public CommonOutputDef resetOutput(CommonCostDef cost, CommonOutputDef output)
	{
		return new CommonOutputDef() { coin = output.coin - cost.coin, xp = output.xp };
	}

	/// <summary>
	/// Keeps only accelerate and time, with coin 0. produce then charges nothing for a crop, and
	/// resetOutput subtracts the cost from the yield, so the net coin is unchanged.
	/// </summary>
	public CommonCostDef resetCost(CommonCostDef co)
	{
		CommonCostDef cost = new CommonCostDef();
		cost.coin = 0;
		cost.accelerate = co.accelerate;
		cost.time = co.time;
		return cost;
	}
}
