// Stand-in for the third-party Unity JSON class JSONObject: a parsed JSON value with its object
// keys in order, over System.Text.Json. Text that is not JSON gives an empty value.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public long i;
    public bool b;
    readonly string text = "null";

    public JSONObject(string json) : this(Parse(json)) { }

    JSONObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                foreach (JsonElement x in e.EnumerateArray()) list.Add(new JSONObject(x));
                break;
            case JsonValueKind.String: str = e.GetString(); break;
            case JsonValueKind.Number:
                n = (float)e.GetDouble();
                i = e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
                break;
            case JsonValueKind.True: b = true; break;
        }
        if (e.ValueKind != JsonValueKind.Undefined) text = e.GetRawText();
    }

    static JsonElement Parse(string json)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json ?? ""))
                return doc.RootElement.Clone();
        }
        catch (JsonException)
        {
            return default(JsonElement);
        }
    }

    public JSONObject GetField(string name)
    {
        int k = keys.IndexOf(name);
        return k < 0 ? null : list[k];
    }

    /// <summary>
    /// Gives the JSON text exactly as it appeared in the input, whitespace included, whereas the
    /// library prints the value again from its fields.
    /// </summary>
    public override string ToString() { return text; }
}
