// Replacement for LitJson as the game used it: JsonData (object/array/value tree with LitJson's casts, Contains and key order) and JsonMapper.ToObject; parsing and writing handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData : IDictionary
    {
        JsonType type;
        string str;
        long num;
        double dbl;
        bool flag;
        List<JsonData> list;
        OrderedDictionary<string, JsonData> obj;

        public JsonData() { }
        JsonData(JsonType t) { type = t; }

        public bool IsArray { get { return type == JsonType.Array; } }

        public int Count { get { return Collection().Count; } }

        public JsonData this[string key]
        {
            get { return Object()[key]; }
            set { Object()[key] = value; }
        }

        public JsonData this[int index]
        {
            get { return type == JsonType.Object ? obj.GetAt(index).Value : List()[index]; }
            set
            {
                if (type == JsonType.Object) obj.SetAt(index, value);
                else List()[index] = value;
            }
        }

        public int Add(object value)
        {
            List<JsonData> l = List();
            l.Add(Wrap(value));
            return l.Count - 1;
        }

        public bool Contains(string key) { return Object().ContainsKey(key); }

        // LitJson turns an untyped value into an object or array on first use as one, and refuses
        // to turn one kind into the other.
        OrderedDictionary<string, JsonData> Object()
        {
            if (type == JsonType.None) { type = JsonType.Object; obj = new OrderedDictionary<string, JsonData>(); }
            if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return obj;
        }

        List<JsonData> List()
        {
            if (type == JsonType.None) { type = JsonType.Array; list = new List<JsonData>(); }
            if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
            return list;
        }

        ICollection Collection()
        {
            if (type == JsonType.Array) return list;
            if (type == JsonType.Object) return obj;
            throw new InvalidOperationException("The JsonData instance has to be initialized first");
        }

        static JsonData Wrap(object value)
        {
            if (value == null || value is JsonData) return (JsonData)value;
            if (value is string) return (string)value;
            if (value is bool) return (bool)value;
            if (value is int) return (int)value;
            if (value is long) return (long)value;
            if (value is float) return (float)value;
            if (value is double) return (double)value;
            throw new ArgumentException("Unable to wrap " + value.GetType() + " with JsonData");
        }

        public static implicit operator JsonData(string v) { return new JsonData(JsonType.String) { str = v }; }
        public static implicit operator JsonData(int v) { return new JsonData(JsonType.Int) { num = v }; }
        public static implicit operator JsonData(long v) { return new JsonData(JsonType.Long) { num = v }; }
        public static implicit operator JsonData(bool v) { return new JsonData(JsonType.Boolean) { flag = v }; }
        public static implicit operator JsonData(double v) { return new JsonData(JsonType.Double) { dbl = v }; }
        public static implicit operator JsonData(float v) { return new JsonData(JsonType.Double) { dbl = v }; }

        // As in LitJson, a cast succeeds only when the stored JSON type fits: an int or long needs
        // a JSON integer (1.0 is a double), a float or double any JSON number, a bool or string its own type.
        public static explicit operator int(JsonData d)
        {
            if (d.type != JsonType.Int && d.type != JsonType.Long) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return checked((int)d.num);
        }

        public static explicit operator long(JsonData d)
        {
            if (d.type != JsonType.Int && d.type != JsonType.Long) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return d.num;
        }

        public static explicit operator double(JsonData d)
        {
            if (d.type == JsonType.Double) return d.dbl;
            if (d.type == JsonType.Int || d.type == JsonType.Long) return d.num;
            throw new InvalidCastException("Instance of JsonData doesn't hold a double");
        }

        public static explicit operator float(JsonData d) { return (float)(double)d; }

        public static explicit operator bool(JsonData d)
        {
            if (d.type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return d.flag;
        }

        public static explicit operator string(JsonData d)
        {
            if (d == null) return null;
            if (d.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return d.str;
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.String: return str;
                case JsonType.Int:
                case JsonType.Long: return num.ToString(CultureInfo.InvariantCulture);
                case JsonType.Double: return dbl.ToString(CultureInfo.InvariantCulture);
                case JsonType.Boolean: return flag.ToString();
                case JsonType.Array: return "JsonData array";
                case JsonType.Object: return "JsonData object";
                default: return "Uninitialized JsonData";
            }
        }

        // An untyped value writes nothing (LitJson gives ""); nested, it writes an empty array.
        public string ToJson()
        {
            if (type == JsonType.None) return string.Empty;
            MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
                Write(this, w);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Write(JsonData d, Utf8JsonWriter w)
        {
            if (d == null) { w.WriteNullValue(); return; }
            switch (d.type)
            {
                case JsonType.String: w.WriteStringValue(d.str); break;
                case JsonType.Int:
                case JsonType.Long: w.WriteNumberValue(d.num); break;
                case JsonType.Boolean: w.WriteBooleanValue(d.flag); break;
                case JsonType.Double:
                    string s = d.dbl.ToString("R", CultureInfo.InvariantCulture);
                    if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0) s += ".0";
                    w.WriteRawValue(s, true);
                    break;
                case JsonType.Object:
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, JsonData> kv in d.obj) { w.WritePropertyName(kv.Key); Write(kv.Value, w); }
                    w.WriteEndObject();
                    break;
                default:
                    w.WriteStartArray();
                    if (d.list != null) foreach (JsonData e in d.list) Write(e, w);
                    w.WriteEndArray();
                    break;
            }
        }

        internal static JsonData Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData o = new JsonData(JsonType.Object) { obj = new OrderedDictionary<string, JsonData>() };
                    foreach (JsonProperty p in e.EnumerateObject()) o.obj[p.Name] = Read(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JsonData a = new JsonData(JsonType.Array) { list = new List<JsonData>() };
                    foreach (JsonElement x in e.EnumerateArray()) a.list.Add(Read(x));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    int i; long l;
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
                    {
                        if (e.TryGetInt32(out i)) return i;
                        if (e.TryGetInt64(out l)) return l;
                    }
                    return e.GetDouble();
                default: return null;
            }
        }

        // IDictionary, for the game's ((IDictionary)data).Contains(key).
        IDictionary Dict { get { return Object(); } }
        object IDictionary.this[object key] { get { return Dict[key]; } set { Object()[(string)key] = Wrap(value); } }
        ICollection IDictionary.Keys { get { return Dict.Keys; } }
        ICollection IDictionary.Values { get { return Dict.Values; } }
        bool IDictionary.IsReadOnly { get { return false; } }
        bool IDictionary.IsFixedSize { get { return false; } }
        void IDictionary.Add(object key, object value) { Object().Add((string)key, Wrap(value)); }
        void IDictionary.Clear() { Dict.Clear(); }
        bool IDictionary.Contains(object key) { return Dict.Contains(key); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return Dict.GetEnumerator(); }
        void IDictionary.Remove(object key) { Dict.Remove(key); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        void ICollection.CopyTo(Array array, int index) { Collection().CopyTo(array, index); }
        IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable)Collection()).GetEnumerator(); }
    }

    public static class JsonMapper
    {
        // Blank text gives a fresh untyped JsonData, as LitJson's reader does at the end of input.
        public static JsonData ToObject(string json)
        {
            if (json.Trim().Length == 0) return new JsonData();
            // System.Text.Json refuses single-quoted strings, so such text throws a JsonException
            // here. LitJson's reader accepts them by default.
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                return JsonData.Read(doc.RootElement);
        }
    }
}
