// Stand-in for MiniJSON's Json.Deserialize, handed on to Newtonsoft.Json: objects become
// Dictionary<string, object>, arrays List<object>, integers long, other numbers double.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Json
{
    public static object Deserialize(string json)
    {
        if (json == null) return null;
        try { return Convert(JToken.Parse(json)); }
        catch (JsonException) { return null; }
    }

    public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);

    static object Convert(JToken token)
    {
        switch (token)
        {
            case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
            case JArray a: return a.Select(Convert).ToList();
            case JValue v when v.Type == JTokenType.Integer: return System.Convert.ToInt64(v.Value);
            case JValue v when v.Type == JTokenType.Float: return System.Convert.ToDouble(v.Value);
            // Newtonsoft reads ISO-date-like strings as DateTime here, where MiniJSON keeps them
            // strings.
            case JValue v: return v.Value;
            default: return null;
        }
    }
}
