/*
 * Reads the nation saved on this device and posts its buildings, with their running orders, to the
 * server as an XML string. run loads the nation through loadLocal. uploadLocalData then builds the
 * request from that nation using dumpBuildings and dumpOneBuilding. testDelegate finishes the task
 * only on a response without error. Game.instance carries the loaded nation between these steps,
 * so loading must come first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

/* 
 * 检查本地是否有上次保留的xml数据，如果有，就上传到服务器。
 * 应该是上次没有成功更新数据的那些情况，
 * 例如登录的时候没有发根建筑，要伪造一个，但是没有办法让服务器知道，所以只能
 * 伪造好数据包，再保存到本地，然后在上传
 */ 
public class C1_CheckAndUploadLocalData : Task
{
    public override void run()
    {
        // Nothing kept on this device: nothing to upload, the step is done.
        if (!File.Exists(Game.instance.getMyNationXMLPath()))
        {
            complete();
            return;
        }
        loadLocal();
        // An unreadable save ended the step with error in loadLocal: there is nothing to upload.
        if (Game.instance.myNation != null)
        {
            uploadLocalData();
        }
    }

    protected void loadLocal()
    {
        if (!File.Exists(Game.instance.getMyNationXMLPath()))
        {
          error();
          return;
        }

        Nation n = null;
        try
        {
            // A save that fails to decrypt or parse ends the step with error and leaves n null,
            // which is stored below.
            n = SaveUtils.DecryptAndDeserialize<Nation>(Game.instance.getMyNationXMLPath());
        }
        catch (Exception e1)
        {
            Log.DebugError(e1);
            error();
        }

        // Both fields receive the same object, so the current and own nation stay in step after
        // loading.
        Game.instance.currentNation = Game.instance.myNation = n;
    }

    protected void uploadLocalData()
    {
        var dic = new Dictionary<string, string>(){ {"player_id", Account.instance.player_id},//玩家ID 必须发
               {"data",string.Empty} };
        // dumpBuildings reads Game.instance.myNation, which run has already checked is non-null.
        dic["data"] = dumpBuildings();
        var req = WebRequest.GenerateRequest("General/uploadLocalData", dic);
        // The callback is attached before the request is committed, so the response reaches
        // testDelegate.
        req.finishedDelegate = testDelegate;
        HTTPClientManager.instance.commitRequest(req);
    }

    protected void testDelegate(WebRequest req)
    {
        // On a response error, dumpError is called and complete is not, so the task is not marked
        // finished here.
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            complete();
        }
    }

    protected string dumpBuildings()
    {
        var d = new XmlDocument();
        var e = d.CreateElement("data");
        d.AppendChild(e);
        foreach (var b in Game.instance.myNation.s_buildings)
        {
            e.AppendChild(dumpOneBuilding(d, b));
        }

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.OmitXmlDeclaration = true;
        StringWriter sw = new StringWriter();
        XmlWriter wr = XmlWriter.Create(sw, settings);
        // WriteContentTo writes only the document's children, giving e.g. an indented
        // <data><building typeId="9" x="20" y="37" f="1" lvl="2" /></data> with no XML
        // declaration.
        d.WriteContentTo(wr);
        wr.Flush();
        String xml = sw.ToString();
        return xml;
    }

    protected XmlElement dumpOneBuilding(XmlDocument doc, Building b)
    {
        XmlElement e = doc.CreateElement("building");
        //<building typeId="9" x="20" y="37" f="1">
        e.SetAttribute("typeId", b.s_typeID);
        e.SetAttribute("x", b.s_x + "");
        e.SetAttribute("y", b.s_y + "");
        e.SetAttribute("f", b.s_flip + "");
        e.SetAttribute("lvl", b.s_lv + "");

        //升级信息
        BuildState buildState = b.s_buildState;
        if (buildState != null
            && buildState.state == BuildState.STATE.BUILDING)
        {
            XmlElement order = doc.CreateElement("order");
            order.SetAttribute("typeId", b.s_typeID);
            // Remaining time is sent as truncated whole seconds: 90.7 s left gives 90700 ms, 90.7,
            // then 90.
            order.SetAttribute("remain", "" + (int)(buildState.lefttime.TotalMilliseconds / 1000d));
            e.AppendChild(order);
        }

        //造兵信息
        ProductionState productionState = b.s_productionState;
        // A building can carry both an upgrade and a production order. Each becomes its own order
        // child, and this one is typed by the order id rather than the building type.
        if (productionState != null
            && productionState.state != ProductionState.STATE.IDLE)
        {
            XmlElement order = doc.CreateElement("order");
            order.SetAttribute("typeId", productionState.s_orderID);
            order.SetAttribute("remain", "" + (int)(productionState.lefttime.TotalMilliseconds / 1000d));
            e.AppendChild(order);
        }
        return e;
    }
}
