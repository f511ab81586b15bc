// Stands in for Prime31's P31RestKit and MiniJSON (JSON to and from Hashtable/ArrayList, over System.Text.Json).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace P31RestKit { }

public static class MiniJSON
{
    public static string jsonEncode(object json)
    {
        var ms = new MemoryStream();
        using (var w = new Utf8JsonWriter(ms)) Write(w, json);
        return Encoding.UTF8.GetString(ms.ToArray());
    }

    static void Write(Utf8JsonWriter w, object o)
    {
        switch (o)
        {
            case null: w.WriteNullValue(); break;
            case string s: w.WriteStringValue(s); break;
            case bool b: w.WriteBooleanValue(b); break;
            case IDictionary d:
                w.WriteStartObject();
                foreach (DictionaryEntry e in d) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
                w.WriteEndObject(); break;
            case IEnumerable l:
                w.WriteStartArray();
                foreach (var x in l) Write(w, x);
                w.WriteEndArray(); break;
            case char or Enum: w.WriteStringValue(o.ToString()); break;
            case IConvertible c when c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal:
                w.WriteRawValue(Convert.ToString(o, CultureInfo.InvariantCulture)); break;
            default: w.WriteStringValue(o.ToString()); break;
        }
    }

    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try { using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement); }
        catch (JsonException) { return null; }
    }

    static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var h = new Hashtable();
                foreach (var p in e.EnumerateObject()) h[p.Name] = Read(p.Value);
                return h;
            case JsonValueKind.Array:
                var a = new ArrayList();
                foreach (var x in e.EnumerateArray()) a.Add(Read(x));
                return a;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }
}
