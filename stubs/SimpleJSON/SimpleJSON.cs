// Stand-in for SimpleJSON (JSON, JSONNode, JSONClass, JSONArray, JSONData): a JSON tree that parses
// and writes text, handing on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

/// <summary>
/// Parses text through System.Text.Json into a JSONClass, JSONArray and JSONData tree, whose
/// readers at points differ from SimpleJSON's.
/// </summary>
public static class JSON
{
    /// <summary>The tree the text holds, or null when it does not parse.</summary>
    public static JSONNode Parse(string aJSON)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return JSONNode.From(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }
}

public abstract class JSONNode
{
    public JSONClass AsObject
    {
        get { return this as JSONClass; }
    }

    public JSONArray AsArray
    {
        get { return this as JSONArray; }
    }

    /// <summary>The text of a string, number or boolean; null for anything else.</summary>
    public virtual string Value
    {
        get { return null; }
    }

    public virtual bool isBool
    {
        get { return false; }
    }

    public virtual bool isInt
    {
        get { return false; }
    }

    public virtual bool isLong
    {
        get { return false; }
    }

    public bool AsBool
    {
        // Only the exact text "true" gives true here; SimpleJSON's AsBool also takes what
        // bool.TryParse accepts, and takes any other non-empty value as true.
        get { return Value == "true"; }
    }

    public int AsInt
    {
        get { return (int)AsLong; }
    }

    public long AsLong
    {
        get
        {
            double d;
            // The text is read as a double and cut toward zero, so "3.7" gives 3 here where
            // SimpleJSON's integer parse gives 0.
            return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
        }
    }

    /// <summary>The node as JSON text.</summary>
    public string ToJSON()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    public override string ToString()
    {
        return ToJSON();
    }

    internal abstract void Write(StringBuilder sb);

    internal static JSONNode From(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                JSONClass obj = new JSONClass();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    obj.Add(p.Name, From(p.Value));
                }
                return obj;
            case JsonValueKind.Array:
                JSONArray array = new JSONArray();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    array.Add(From(item));
                }
                return array;
            case JsonValueKind.String:
                return new JSONData(e.GetString(), e.ValueKind);
            default:
                return new JSONData(e.GetRawText(), e.ValueKind);
        }
    }
}

public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
{
    private readonly Dictionary<string, JSONNode> _members = new Dictionary<string, JSONNode>();

    public void Add(string aKey, JSONNode aItem)
    {
        _members[aKey] = aItem;
    }

    public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
    {
        return _members.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal override void Write(StringBuilder sb)
    {
        string separator = "{";
        foreach (KeyValuePair<string, JSONNode> m in _members)
        {
            sb.Append(separator).Append(JsonSerializer.Serialize(m.Key)).Append(':');
            m.Value.Write(sb);
            separator = ",";
        }
        sb.Append(_members.Count == 0 ? "{}" : "}");
    }
}

public class JSONArray : JSONNode, IEnumerable<JSONNode>
{
    private readonly List<JSONNode> _items = new List<JSONNode>();

    public void Add(JSONNode aItem)
    {
        _items.Add(aItem);
    }

    public IEnumerator<JSONNode> GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal override void Write(StringBuilder sb)
    {
        sb.Append('[');
        for (int i = 0; i < _items.Count; i++)
        {
            sb.Append(i == 0 ? "" : ",");
            _items[i].Write(sb);
        }
        sb.Append(']');
    }
}

/// <summary>A string, number, boolean or null.</summary>
public class JSONData : JSONNode
{
    private readonly string _text;
    private readonly JsonValueKind _kind;

    internal JSONData(string text, JsonValueKind kind)
    {
        _text = text;
        _kind = kind;
    }

    public override string Value
    {
        get { return _kind == JsonValueKind.Null ? null : _text; }
    }

    public override bool isBool
    {
        get { return _kind == JsonValueKind.True || _kind == JsonValueKind.False; }
    }

    public override bool isInt
    {
        get
        {
            int i;
            return _kind == JsonValueKind.Number && int.TryParse(_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
        }
    }

    public override bool isLong
    {
        get
        {
            long i;
            return _kind == JsonValueKind.Number && long.TryParse(_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
        }
    }

    internal override void Write(StringBuilder sb)
    {
        sb.Append(_kind == JsonValueKind.String ? JsonSerializer.Serialize(_text) : _kind == JsonValueKind.Null ? "null" : _text);
    }
}
