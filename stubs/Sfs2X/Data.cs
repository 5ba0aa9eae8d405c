// Stand-in for the SmartFox client library: SFSObject and SFSArray, typed values for real, with
// conversion from and to JSON (see GameServer.cs for the typing rules).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Declares far fewer members than the library's ISFSObject, which also has, for example,
    /// PutLong, PutBool, GetFloat and GetByteArray; code that needs those will not compile against
    /// this stub.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        int GetInt(string key);
        short GetShort(string key);
        long GetLong(string key);
        double GetDouble(string key);
        bool GetBool(string key);
        string GetUtfString(string key);
        int[] GetIntArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        void PutInt(string key, int value);
        void PutUtfString(string key, string value);
        void PutIntArray(string key, int[] value);
        string ToJson();
    }

    /// <summary>
    /// The library's ISFSArray also declares GetInt and typed Add methods. Here GetInt exists only
    /// on the concrete SFSArray, so code holding an ISFSArray must cast before reading ints.
    /// </summary>
    public interface ISFSArray
    {
        int Size();
        object GetElementAt(int index);
        string GetUtfString(int index);
        ISFSObject GetSFSObject(int index);
    }

    public class SFSObject : ISFSObject
    {
        internal readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public static SFSObject NewFromJsonData(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return FromJson(doc.RootElement) as SFSObject;
        }

        object Raw(string key) { return data.TryGetValue(key, out object v) ? v : null; }

        public bool ContainsKey(string key) { return data.ContainsKey(key); }
        public int GetInt(string key) { return Convert.ToInt32(Raw(key) ?? 0); }
        public short GetShort(string key) { return Convert.ToInt16(Raw(key) ?? 0); }
        public long GetLong(string key) { return Convert.ToInt64(Raw(key) ?? 0); }
        public double GetDouble(string key) { return Convert.ToDouble(Raw(key) ?? 0); }
        public bool GetBool(string key) { return Raw(key) is bool b && b; }
        public string GetUtfString(string key) { return Raw(key) as string; }
        public ISFSObject GetSFSObject(string key) { return Raw(key) as ISFSObject; }
        public ISFSArray GetSFSArray(string key) { return Raw(key) as ISFSArray; }

        public int[] GetIntArray(string key)
        {
            object v = Raw(key);
            if (v is SFSArray a) return a.items.Select(x => Convert.ToInt32(x)).ToArray();
            return v as int[];
        }

        public void PutInt(string key, int value) { data[key] = value; }
        public void PutUtfString(string key, string value) { data[key] = value; }
        public void PutIntArray(string key, int[] value) { data[key] = value; }
        internal void Put(string key, object value) { data[key] = value; }

        public string ToJson() { return ToJson(this); }

        static readonly JsonSerializerOptions jsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static string ToJson(object value) { return JsonSerializer.Serialize(Plain(value), jsonOut); }

        static object Plain(object v)
        {
            if (v is SFSObject o) v = o.data;
            if (v is Dictionary<string, object> m)
            {
                var d = new Dictionary<string, object>();
                foreach (var kv in m) d[kv.Key] = Plain(kv.Value);
                return d;
            }
            if (v is SFSArray a) return a.items.Select(Plain).ToList();
            return v;
        }

        // JSON -> typed value: object SFSObject, array SFSArray, string, bool, a number with a
        // fraction or exponent double, other numbers int (long past int range), null null.
        internal static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new SFSObject();
                    foreach (JsonProperty p in e.EnumerateObject()) o.data[p.Name] = FromJson(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new SFSArray();
                    foreach (JsonElement x in e.EnumerateArray()) a.items.Add(FromJson(x));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) return e.GetDouble();
                    if (e.TryGetInt32(out int i)) return i;
                    return e.GetInt64();
                default: return null;
            }
        }
    }

    public class SFSArray : ISFSArray
    {
        internal readonly List<object> items = new List<object>();

        public int Size() { return items.Count; }
        public object GetElementAt(int index) { return items[index]; }
        public int GetInt(int index) { return Convert.ToInt32(items[index]); }
        public string GetUtfString(int index) { return items[index] as string; }
        public ISFSObject GetSFSObject(int index) { return items[index] as ISFSObject; }
    }
}
