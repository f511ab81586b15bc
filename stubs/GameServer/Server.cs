// Stands in for the game's server: answers the General/... and Message/pull routes on 127.0.0.1, keeping each player in dataDir/<id>.xml.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace GameServer
{
    public class Server
    {
        // A new player's nation (XmlSerializer shape of Nation).
        const string Template = @"<Nation><info><owner xp=""0"" A=""100"" N=""0"" C=""0"" P=""0"" OC=""0"" SC=""0""/><basic xp=""0"" coins=""500"" cash=""20"" res0=""100"" res1=""100"" res2=""100"" res3=""100"" energy=""10"" since=""0""/></info><home><expands/></home><battle><nb step=""0"" till=""0""/></battle><bpack><units/><buildings/><specialItems/><rewards/></bpack><buildings><building typeId=""GB0"" buildingId=""1"" lvl=""0"" x=""110"" y=""100"" f=""0""/><building typeId=""RB4"" buildingId=""2"" lvl=""0"" x=""106"" y=""96"" f=""0""/><building typeId=""MB0_0"" buildingId=""3"" lvl=""0"" x=""114"" y=""104"" f=""0""/></buildings><fightunits/><fuclasses/></Nation>";

        readonly string dataDir, resDir;
        readonly Dictionary<string, XElement> players = new Dictionary<string, XElement>();
        readonly HashSet<XElement> touched = new HashSet<XElement>();
        HttpListener http;
        NameValueCollection q;
        public string Url { get; private set; }

        public Server(string dataDir, string resourcesDir)
        {
            this.dataDir = dataDir; resDir = resourcesDir;
            Directory.CreateDirectory(dataDir);
            foreach (var f in Directory.GetFiles(dataDir, "*.xml")) { var p = XElement.Load(f); players[(string)p.Attribute("id")] = p; }
        }

        public int Start(int port = 0)
        {
            if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
            Url = "http://127.0.0.1:" + port + "/";
            http = new HttpListener();
            http.Prefixes.Add(Url);
            http.Start();
            new Thread(Loop) { IsBackground = true }.Start();
            return port;
        }

        public void Stop() { http?.Close(); }

        void Loop()
        {
            for (var h = http; ;)
            {
                HttpListenerContext c;
                try { c = h.GetContext(); } catch { return; }
                string body;
                try { body = Handle(c.Request); c.Response.StatusCode = body == null ? 404 : 200; }
                catch (Exception e) { body = e.ToString(); try { c.Response.StatusCode = 500; } catch { } }
                var b = Encoding.UTF8.GetBytes(body ?? "no such route");
                try { c.Response.ContentType = "text/xml; charset=utf-8"; c.Response.OutputStream.Write(b, 0, b.Length); c.Response.Close(); } catch { }
            }
        }

        string Handle(HttpListenerRequest r)
        {
            q = HttpUtility.ParseQueryString(r.Url.Query);
            if (r.HasEntityBody) using (var s = new StreamReader(r.InputStream, Encoding.UTF8)) q.Add(HttpUtility.ParseQueryString(s.ReadToEnd()));
            touched.Clear();
            string reply = Route(r.Url.AbsolutePath.Trim('/'));
            foreach (var p in touched) p.Save(Path.Combine(dataDir, (string)p.Attribute("id") + ".xml"));
            return reply;
        }

        string P(string k) => q[k] ?? "";
        long N(string k) => double.TryParse(P(k), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? (long)v : 0;
        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        static long L(XElement e, string a) => long.TryParse((string)e?.Attribute(a), out var v) ? v : 0;
        static string S(XElement e, string a) => (string)e?.Attribute(a) ?? "";
        static XAttribute A(string n, object v) => new XAttribute(n, v);
        XElement Find(string id) { if (id != null && players.TryGetValue(id, out var p)) { touched.Add(p); return p; } return null; }
        XElement ByName(string n) => players.Values.FirstOrDefault(p => S(p, "name") == n);
        static XElement Owner(XElement p) => p?.Element("nation").Element("info")?.Descendants().FirstOrDefault(e => e.Attribute("A") != null);
        static string Next(XElement p) { p.SetAttributeValue("n", L(p, "n") + 1); return S(p, "n"); }
        static string Reply(string code, object msg = null, params object[] data) =>
            new XElement("response", new XElement("code", code), new XElement("msg", msg ?? ""), new XElement("data", data)).ToString(SaveOptions.DisableFormatting);
        string Ids(XElement p) => Reply("0", null, new XElement("player_id", S(p, "id")), new XElement("player_name", S(p, "name")), new XElement("player_key", S(p, "key")));

        // The definitions text, or local_cache_ok when the client's cached copy has the same md5.
        string Cached(string file)
        {
            var text = File.ReadAllText(Path.Combine(resDir, file));
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text))) == P("local_cache_md5") ? "local_cache_ok" : text;
        }

        // Seconds a build (level lvl of building id) or an order (lvl < 0) takes: the definitions' <cost secs>.
        long Secs(string id, int lvl)
        {
            var d = XDocument.Load(Path.Combine(resDir, "_StaticDef2.xml")).Root.Elements().Where(x => S(x, "typeID") == id);
            var e = lvl < 0 ? d.FirstOrDefault(x => x.Name == "ResOrder") : d.SelectMany(x => x.Elements("level")).ElementAtOrDefault(lvl);
            return L(e?.Element("cost"), "secs");
        }

        XElement Gov => XDocument.Load(Path.Combine(resDir, "_StaticDef2.xml")).Root.Element("govfriend");

        // A player as the client reads it (Player(XmlElement) and XmlSerializer alike).
        XElement PE(string id, params object[] more)
        {
            players.TryGetValue(id ?? "", out var p);
            var o = Owner(p);
            return new XElement("player", A("id", id), A("name", p == null ? "------" : S(p, "name")), A("xp", L(o, "xp")), A("A", p == null ? 100 : L(p, "A")),
                A("C", L(o, "C")), A("P", L(o, "P")), A("OC", L(o, "OC")), A("SC", L(o, "SC")), A("elite", S(o, "elite")), A("N", L(p, "neutral") > Now ? "1" : "0"), more);
        }

        // Loots left today: four a day (an occupied message carries loots="4" time="0", RogerOvenTest.cs; one each six hours, Player.getLeftTime),
        // refilled on the first read of a day later than the last loot's.
        const int Loots = 4;
        static XElement Today(XElement occ) { if (L(occ, "time") / 86400 < Now / 86400) occ.SetAttributeValue("loots", Loots); return occ; }

        XElement OccPE(XElement occ, string id, string state) => PE(id, A("state", state), Today(occ).Attributes().Where(a => a.Name != "by"));

        void Msg(XElement to, int type, XElement player, object extra = null)
        {
            if (to == null) return;
            to.Add(new XElement("GameMsg", A("read", "false"), A("process", "false"), A("messageId", L(to, "msg") + 1), A("type", type),
                A("senderId", S(player, "id")), A("senderName", S(player, "name")), player, extra));
            to.SetAttributeValue("msg", L(to, "msg") + 1);
        }

        void Rel(XElement p, string id, string state)
        {
            p?.Elements("friend").Where(f => S(f, "id") == id).Remove();
            if (state != null) p?.Add(new XElement("friend", A("id", id), A("state", state)));
        }

        XElement AddOrder(XElement p, string type, string building, long till)
        {
            var o = new XElement("order", A("seq_id", Next(p)), A("typeID", type), A("time", till), A("buildingId", building));
            p.Add(o);
            return o;
        }

        static XElement NewNation(string id, string name, string avatar = "100")
        {
            var n = XElement.Parse(Template);
            var o = n.Descendants().First(e => e.Attribute("A") != null);
            o.SetAttributeValue("id", id);
            o.SetAttributeValue("name", name ?? "");
            o.SetAttributeValue("A", avatar);
            return n;
        }

        IEnumerable<XElement> Nation(XElement p) => p.Element("nation").Elements().Append(new XElement("occupied", p.Elements("occ").Select(o => OccPE(o, S(o, "by"), "occupied"))));

        IEnumerable<XElement> Social(XElement me, string type)
        {
            string id = S(me, "id");
            if (type.Contains("FRIENDS")) yield return new XElement("friends", me.Elements("friend").Select(f => PE(S(f, "id"), A("state", S(f, "state")))));
            if (type.Contains("OCCUPY")) yield return new XElement("occupy", players.Values.SelectMany(v => v.Elements("occ").Where(o => S(o, "by") == id).Select(o => OccPE(o, S(v, "id"), "occupy"))));
            if (type.Contains("OCCUPIED")) yield return new XElement("occupied", me.Elements("occ").Select(o => OccPE(o, S(o, "by"), "occupied")));
        }

        string Create(bool guest)
        {
            string id = (players.Keys.Select(int.Parse).DefaultIfEmpty(1000).Max() + 1).ToString(), name = P("player_name"), mail = P("player_email");
            if (guest && name == "") name = "Guest" + id;
            if (ByName(name) != null) return Reply("6");
            if (mail != "" && players.Values.Any(p => S(p, "email") == mail)) return Reply("10");
            string av = P("aid") == "" ? "100" : P("aid");
            var pl = new XElement("p", A("id", id), A("name", name), A("pw", P("player_passwd")), A("key", P("eudid")), A("email", mail),
                A("A", av), A("n", 100), new XElement("nation", NewNation(id, name, av).Elements()));
            players[id] = pl;
            touched.Add(pl);
            return Ids(pl);
        }

        string Route(string route)
        {
            var me = Find(P("player_id"));
            XElement u;
            switch (route)
            {
                case "General/loadDef1": return Cached("_StaticDef2.xml");
                case "General/loadPveDef": return Cached("pvemapdef.xml");
                case "General/LoadDefaultNation": return NewNation(P("player_id"), (string)me?.Attribute("name")).ToString();
                case "General/createPlayer": case "General/createPlayer2": return Create(route.EndsWith("2"));
                case "General/checkPlayerName": return Reply(ByName(P("player_name")) == null ? "0" : "6", null, new XElement("player_name", P("player_name")));
                case "General/login":
                    u = ByName(P("player_name"));
                    return u == null ? Reply("44") : S(u, "pw") != P("player_passwd") ? Reply("45") : Ids(u);
                case "General/loginWithFb":
                    u = players.Values.FirstOrDefault(p => P("fid") != "" && S(p, "fbid") == P("fid"));
                    return u == null ? Reply("44") : Ids(u);
                case "General/forgetPasswd":
                    u = ByName(P("name"));
                    return S(u, "email") == "" ? Reply("44") : Reply("0", S(u, "email"));
            }
            if (me == null) return route.StartsWith("General/") || route == "Message/pull" ? Reply("44", "no such player") : null;
            string myId = S(me, "id"), seq = P("seq_id"), fid = P("friend_id");
            var nat = me.Element("nation");
            var f = Find(fid);
            var order = me.Elements("order").FirstOrDefault(o => S(o, "seq_id") == seq);
            var forder = f?.Elements("order").FirstOrDefault(o => S(o, "seq_id") == seq);
            var bld = nat.Element("buildings").Elements().FirstOrDefault(b => S(b, "buildingId") == P("building_id"));
            var mine = me.Elements("occ").FirstOrDefault(o => S(o, "by") == P("victim_id"));
            switch (route)
            {
                case "Message/pull":
                    me.Elements("GameMsg").Where(m => L(m, "messageId") <= N("start_id")).Remove();
                    return Reply("0", null, me.Elements("GameMsg"));
                case "General/load": return Reply("0", null, P("type") == "ALL" ? Nation(me) : Social(me, P("type")));
                case "General/visit":
                    u = Find(P("visit_id"));
                    return u != null ? Reply("0", null, Nation(u)) : S(Gov, "id") == P("visit_id") ? Reply("0", null, NewNation(S(Gov, "id"), S(Gov, "name")).Elements()) : Reply("44");
                case "General/listProduce": return Reply("0", null, me.Elements("order"));
                case "General/viewProduce": return f != null || S(Gov, "id") == fid ? Reply("0", null, f?.Elements("order")) : Reply("44");
                case "General/save":
                    foreach (var t in P("type").Split(',').Select(t => t.Trim().ToLowerInvariant()).Where(t => t != ""))
                    {
                        var x = XElement.Parse("<x xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" + P(t) + "</x>");
                        var one = x.Elements().Count() == 1 && x.Elements().First().Name == t ? x.Elements().First() : null;
                        nat.Element(t)?.Remove();
                        nat.Add(one ?? new XElement(t, x.Nodes()));
                    }
                    return Reply("0");
                case "General/uploadLocalData":
                    nat.Element("buildings").RemoveNodes();
                    me.Elements("order").Remove();
                    foreach (var b in XElement.Parse(P("data")).Elements("building"))
                    {
                        var id = Next(me);
                        nat.Element("buildings").Add(new XElement("building", b.Attribute("typeId"), A("buildingId", id), A("lvl", L(b, "lvl")), A("x", L(b, "x")), A("y", L(b, "y")), A("f", L(b, "f"))));
                        foreach (var o in b.Elements("order")) AddOrder(me, S(o, "typeId"), id, Now + L(o, "remain"));
                    }
                    return Reply("0");
                case "General/createBuilding":
                    // A build of a higher level where the same building stands is its upgrade (BuildState.levelUp).
                    var nb = nat.Element("buildings").Elements().FirstOrDefault(b => S(b, "typeId") == P("prod_id") && L(b, "x") == N("x") && L(b, "y") == N("y") && L(b, "lvl") < N("level"));
                    if (nb != null) nb.SetAttributeValue("lvl", N("level"));
                    else nat.Element("buildings").Add(nb = new XElement("building", A("typeId", P("prod_id")), A("buildingId", Next(me)), A("lvl", N("level")), A("x", N("x")), A("y", N("y")), A("f", N("f"))));
                    return Reply("0", null, P("prod_id").StartsWith("OB") ? null : AddOrder(me, P("prod_id"), S(nb, "buildingId"), Now + Secs(P("prod_id"), (int)L(nb, "lvl"))),
                        new XElement("building", nb.Attribute("buildingId"), nb.Attribute("typeId")));
                case "General/modifyBuilding":
                    foreach (var a in new[] { "x", "y", "f", "level" }) bld?.SetAttributeValue(a == "level" ? "lvl" : a, N(a));
                    return Reply(bld == null ? "1" : "0");
                case "General/destroyBuilding":
                    bld?.Remove();
                    me.Elements("order").Where(o => S(o, "buildingId") == P("building_id")).Remove();
                    return Reply(bld == null ? "1" : "0");
                case "General/listBuilding": return Reply("0", null, nat.Element("buildings").Elements());
                case "General/submitProduce":
                    if (bld == null) return Reply("1");
                    return Reply("0", null, AddOrder(me, P("prod_id"), P("building_id"), Now + Secs(P("prod_id"), -1)));
                case "General/accelerateBuilding": case "General/accelerateProduce":
                    order?.SetAttributeValue("time", Math.Min(Now, L(order, "time")));
                    return Reply(order == null ? "1" : "0");
                case "General/harvestBuilding": case "General/harvestProduce":
                    order?.Remove();
                    return Reply(order == null ? "1" : "0");
                case "General/socialAccelerateBuilding": case "General/socialAccelerateProduce":
                    if (forder == null) return Reply("1");
                    forder.SetAttributeValue("time", L(forder, "time") - Math.Max(0, L(forder, "time") - Now) / 2);
                    Msg(f, 40, PE(myId), new XElement(forder));
                    return Reply("0");
                case "General/socialHarvestBuilding": case "General/socialHarvestProduce":
                    forder?.Remove();
                    return Reply(forder == null ? "1" : "0");
                case "General/inviteFriend":
                    if (f == null || f == me) return Reply("44");
                    Rel(me, fid, "pending"); Rel(f, myId, "invite"); Msg(f, 30, PE(myId));
                    return Reply("0");
                case "General/confirmFriend":
                    if (S(me.Elements("friend").FirstOrDefault(x => S(x, "id") == fid), "state") != "invite") return Reply("1");
                    Rel(me, fid, "friend"); Rel(f, myId, "friend"); Msg(f, 31, PE(myId));
                    return Reply("0");
                case "General/rejectFriend": case "General/removeFriend":
                    Rel(me, fid, null); Rel(f, myId, null);
                    return Reply("0");
                case "General/createFBFriends":
                    var fb = P("fbid_list").Split(',');
                    foreach (var p in players.Values.Where(p => p != me && fb.Contains(S(p, "fbid")) && S(p, "fbid") != "").ToList())
                    { Rel(me, S(p, "id"), "friend"); Rel(Find(S(p, "id")), myId, "friend"); }
                    return Reply("0");
                case "General/fbconnect": me.SetAttributeValue("fbid", P("fbid")); return Reply("0");
                case "General/rank": case "General/topfame": case "General/find": case "General/listPvp":
                    var lv = N("level");
                    var list = route == "General/find" ? players.Values.Where(p => S(p, "name").Contains(P("name"), StringComparison.OrdinalIgnoreCase))
                        : route == "General/listPvp" ? players.Values.Where(p => p != me && !me.Elements("friend").Any(x => S(x, "id") == S(p, "id"))).OrderBy(p => Math.Abs(L(Owner(p), "P") - lv))
                        : players.Values.OrderByDescending(p => L(Owner(p), route == "General/topfame" ? "SC" : "xp"));
                    return Reply("0", list.Take(route == "General/topfame" ? 80 : 20).Select(p => PE(S(p, "id"))).ToList());
                case "General/submitOccupy":
                    u = Find(P("victim_id"));
                    if (P("result") != "W" || u == null) return Reply("0");
                    u.Elements("occ").Where(o => S(o, "by") == myId).Remove();
                    var occ = new XElement("occ", A("by", myId), A("guid", myId + "_" + Next(me)), A("x", N("x")), A("y", N("y")), A("tax", N("tax")), A("time", 0), A("loots", Loots));
                    u.Add(occ);
                    Msg(u, 20, PE(myId, A("x", N("x")), A("y", N("y"))));
                    return Reply("0", OccPE(occ, S(u, "id"), "occupy"));
                case "General/commitAutoOccupy":
                    me.Elements("occ").Where(o => S(o, "by") == P("victim_id")).Remove();
                    me.Add(occ = new XElement("occ", A("by", P("victim_id")), A("guid", myId + "_" + Next(me)), A("x", N("x")), A("y", N("y")), A("tax", N("tax")), A("time", 0), A("loots", Loots)));
                    me.SetAttributeValue("auto", Now);
                    return Reply("0", OccPE(occ, P("victim_id"), "occupied"));
                case "General/queryAutoOccupy":
                    return Reply("0", null, A("shouldBeOccupied", !me.Elements("occ").Any() && Now - L(me, "auto") > 86400 ? "1" : "0"));
                case "General/submitRecapture":
                    mine ??= me.Elements("occ").FirstOrDefault(o => S(o, "guid") == P("guid"));
                    if (P("result") != "W" || mine == null) return Reply("0");
                    mine.Remove();
                    Msg(Find(S(mine, "by")), 10, PE(myId));
                    return Reply("0", PE(S(mine, "by")));
                case "General/loot":
                    u = players.Values.FirstOrDefault(v => v.Elements("occ").Any(o => S(o, "by") == myId && S(o, "guid") == P("guid")));
                    if (u == null) return Reply("1");
                    occ = Today(u.Elements("occ").First(o => S(o, "guid") == P("guid")));
                    if (L(occ, "loots") <= 0) return Reply("1");
                    occ.SetAttributeValue("loots", L(occ, "loots") - 1);
                    occ.SetAttributeValue("time", Now);
                    Msg(Find(S(u, "id")), 22, PE(myId, A("loots", L(occ, "loots"))));
                    return Reply("0", OccPE(occ, S(u, "id"), "occupy"));
                case "General/submitRevenge":
                    if (P("result") == "W") Msg(Find(P("victim_id")), 12, PE(myId));
                    return Reply("0");
                case "General/submitPvP": case "General/visitNeutral": return Reply("0");
                case "General/friendBonus":
                    Msg(f, 41, PE(myId), new XElement("bonus", A("elite", P("elite")), A("xp", N("xp")), A("coin", N("coin"))));
                    return Reply(f == null ? "44" : "0");
                case "General/changeNeutral":
                    me.SetAttributeValue("neutral", P("neutral") == "true" ? Now + 6 * 3600 : 0);
                    return Reply("0");
                case "General/checkNeutral":
                    return Reply("0", null, new XElement("neutral", A("type", L(me, "neutral") > Now ? "enable" : "free"), A("expire", L(me, "neutral"))));
                case "General/queryDailyBonus": case "General/commitDailyBonus":
                    string today = DateTime.UtcNow.ToString("yyyy-MM-dd"), last = S(me, "daily");
                    long run = last == DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd") ? L(me, "streak") : 0;
                    if (route.Contains("query")) return Reply("0", null, A("haveBonus", last != today ? "true" : "false"), A("continuous", run));
                    if (last != today) { me.SetAttributeValue("daily", today); me.SetAttributeValue("streak", run + 1); }
                    return Reply("0");
                case "General/checkBan": return Reply("0", L(me, "ban"));
                case "General/changeName":
                    if ((u = ByName(P("name"))) != null && u != me) return Reply("6");
                    me.SetAttributeValue("name", P("name")); Owner(me)?.SetAttributeValue("name", P("name"));
                    return Reply("0");
                case "General/changePassword":
                    if (S(me, "pw") != P("op")) return Reply("45");
                    if (P("np") == "" || P("np") != P("np2")) return Reply("1");
                    me.SetAttributeValue("pw", P("np"));
                    return Reply("0");
                case "General/changeEmail":
                    if (players.Values.Any(p => p != me && S(p, "email") == P("email"))) return Reply("10");
                    me.SetAttributeValue("email", P("email"));
                    return Reply("0");
                case "General/changeAvatar": me.SetAttributeValue("A", P("aid")); Owner(me)?.SetAttributeValue("A", P("aid")); return Reply("0");
            }
            return null;
        }
    }
}
