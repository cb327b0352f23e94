// Stand-in for the Json plug-in (Json.Instance.jsonDecode): JSON text into Hashtable, ArrayList,
// double, string and bool, read with System.Text.Json.
using System.Collections;
using System.Text.Json;

public class Json
{
    public static readonly Json Instance = new Json();

    /// <summary>The object the text holds, or null when it holds none or does not parse.</summary>
    public Hashtable jsonDecode(string json)
    {
        return decode(json) as Hashtable;
    }

    /// <summary>
    /// Any JSON value, or null when there is no text or it does not parse. An object member whose value is null
    /// is left out, so reading it gives null as it would if it were there.
    /// </summary>
    public object decode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return From(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object From(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable obj = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    if (p.Value.ValueKind != JsonValueKind.Null)
                    {
                        obj[p.Name] = From(p.Value);
                    }
                }
                return obj;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(From(item));
                }
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return e.GetBoolean();
            default:
                return null;
        }
    }
}
