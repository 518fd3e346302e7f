// Stand-in for LeanCloud's storage SDK (the game's backend): the in-process store of classes and rows, kept in leancloud.json in the server's folder (ServerFolder); LeanCloud/seed.json (the rows the game's server held) fills a store that has no file yet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LeanCloud
{
    internal static class Store
    {
        static string path, device;
        static DateTime stamp;

        /// <summary>The folder of the game's servers' data: GAME_SERVER_PATH, or this device's persistentDataPath. Two players
        /// (two GAME_PERSISTENT_PATHs) that name the same folder share one server.</summary>
        internal static string ServerFolder
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_SERVER_PATH");
                if (string.IsNullOrEmpty(p)) return UnityEngine.Application.persistentDataPath;
                Directory.CreateDirectory(p);
                return p;
            }
        }
        static Dictionary<string, List<Dictionary<string, object>>> classes;

        // (Re)loads when the server's folder has changed, so that a fresh folder is a fresh server, or when the
        // file was written by someone else; on another device (persistentDataPath) nobody is logged in.
        internal static void Load()
        {
            string p = Path.Combine(ServerFolder, "leancloud.json");
            DateTime t = File.Exists(p) ? File.GetLastWriteTimeUtc(p) : DateTime.MinValue;
            if (device != UnityEngine.Application.persistentDataPath) AVUser.CurrentUser = null;
            device = UnityEngine.Application.persistentDataPath;
            if (p == path && t == stamp) return;
            path = p;
            stamp = t;
            string file = File.Exists(p) ? p : Path.Combine(AppContext.BaseDirectory, "LeanCloud", "seed.json");
            classes = new Dictionary<string, List<Dictionary<string, object>>>();
            if (!File.Exists(file)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (JsonProperty c in doc.RootElement.EnumerateObject())
                {
                    List<Dictionary<string, object>> rows = c.Value.EnumerateArray().Select(r => (Dictionary<string, object>)Read(r)).ToList();
                    foreach (Dictionary<string, object> row in rows)
                    {
                        if (!row.ContainsKey("objectId")) row["objectId"] = NewId();
                        if (!row.ContainsKey("createdAt")) row["createdAt"] = Now();
                    }
                    classes[c.Name] = rows;
                }
        }

        internal static List<Dictionary<string, object>> Rows(string className)
        {
            Load();
            List<Dictionary<string, object>> rows;
            if (!classes.TryGetValue(className, out rows)) classes[className] = rows = new List<Dictionary<string, object>>();
            return rows;
        }

        internal static Dictionary<string, object> FindUser(string username)
        {
            return Rows("_User").FirstOrDefault(r => { object v; return r.TryGetValue("username", out v) && Equals(v, username); });
        }

        // Sends the changed fields, as the SDK does: a new object gets an id and createdAt.
        internal static void Save(AVObject o)
        {
            Dictionary<string, object> changes = o.dirty.ToDictionary(k => k, k => Normalize(o.data[k]));
            List<Dictionary<string, object>> rows = Rows(o.ClassName);
            DateTime now = Now();
            Dictionary<string, object> row;
            if (o.ObjectId == null)
            {
                // Only objectId and createdAt are set on a new row. LeanCloud's server also sets
                // updatedAt on every save, but no row gets it here.
                row = new Dictionary<string, object> { { "objectId", NewId() }, { "createdAt", now } };
                AVUser user = o as AVUser;
                if (user != null) row["password"] = user.password;
                // The game's server numbered each new map (its public id, searched by "mapNumber"): one past the highest so far.
                if (o.ClassName == "Maps") row["mapNumber"] = rows.Select(r => { object n; return r.TryGetValue("mapNumber", out n) && n is long ? (long)n : 0L; }).DefaultIfEmpty(0L).Max() + 1;
                rows.Add(row);
            }
            else
            {
                row = rows.FirstOrDefault(r => Equals(r["objectId"], o.ObjectId));
                if (row == null) throw new AVException("Object not found.");
            }
            foreach (KeyValuePair<string, object> kv in changes) row[kv.Key] = kv.Value;
            Write();
            o.ObjectId = (string)row["objectId"];
            o.CreatedAt = (DateTime)row["createdAt"];
            o.dirty.Clear();
        }

        internal static void Delete(AVObject o)
        {
            Rows(o.ClassName).RemoveAll(r => Equals(r["objectId"], o.ObjectId));
            Write();
        }

        // A fresh copy of the row, as a fetch from the server gives.
        internal static AVObject FromRow(Type type, string className, Dictionary<string, object> row)
        {
            AVObject o = type == typeof(AVUser) ? new AVUser() : type == typeof(AVInstallation) ? new AVInstallation() : new AVObject(className);
            foreach (KeyValuePair<string, object> kv in row)
            {
                if (kv.Key == "objectId") o.ObjectId = (string)kv.Value;
                else if (kv.Key == "createdAt") o.CreatedAt = (DateTime)kv.Value;
                else if (kv.Key != "password") o.data[kv.Key] = Normalize(kv.Value);
            }
            return o;
        }

        static string NewId() { return Guid.NewGuid().ToString("N").Substring(0, 24); }

        static DateTime Now()
        {
            DateTime t = DateTime.UtcNow;
            return new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        }

        // What the server keeps: integers as long, other numbers as double, dates in UTC, lists and
        // maps copied.
        internal static object Normalize(object v)
        {
            if (v == null || v is string || v is bool) return v;
            if (v is int || v is long || v is short || v is byte || v is sbyte || v is ushort || v is uint) return System.Convert.ToInt64(v);
            if (v is float || v is double || v is decimal) return System.Convert.ToDouble(v);
            if (v is DateTime) return ((DateTime)v).ToUniversalTime();
            if (v is byte[]) return ((byte[])v).Clone();
            IDictionary map = v as IDictionary;
            if (map != null)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (DictionaryEntry e in map) d[e.Key.ToString()] = Normalize(e.Value);
                return d;
            }
            if (v is IEnumerable) return ((IEnumerable)v).Cast<object>().Select(Normalize).ToList();
            throw new ArgumentException("Unable to encode objects of type " + v.GetType());
        }

        // Numbers numerically, strings ordinally, dates as dates; null when the kinds differ.
        internal static int? Compare(object a, object b)
        {
            if ((a is long || a is double) && (b is long || b is double))
                return a is long && b is long ? ((long)a).CompareTo((long)b) : System.Convert.ToDouble(a).CompareTo(System.Convert.ToDouble(b));
            if (a is string && b is string) return Math.Sign(string.CompareOrdinal((string)a, (string)b));
            if (a is DateTime && b is DateTime) return ((DateTime)a).CompareTo((DateTime)b);
            if (a is bool && b is bool) return ((bool)a).CompareTo((bool)b);
            return null;
        }

        // Sort order: missing first, then by kind, then by value.
        internal static readonly IComparer<object> Comparer = Comparer<object>.Create((a, b) =>
            Compare(a, b) ?? Rank(a).CompareTo(Rank(b)));

        static int Rank(object v)
        {
            return v == null ? 0 : v is long || v is double ? 1 : v is string ? 2 : v is DateTime ? 3 : v is bool ? 4 : 5;
        }

        static readonly object writing = new object();

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            lock (writing)
            using (FileStream fs = File.Create(path))
            using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, List<Dictionary<string, object>>> c in classes)
                {
                    w.WritePropertyName(c.Key);
                    WriteValue(w, c.Value);
                }
                w.WriteEndObject();
            }
            stamp = File.GetLastWriteTimeUtc(path);
        }

        // Dates and bytes as the REST API writes them: {"__type":"Date","iso":…}, {"__type":"Bytes","base64":…}.
        static void WriteValue(Utf8JsonWriter w, object v)
        {
            if (v == null) w.WriteNullValue();
            else if (v is string) w.WriteStringValue((string)v);
            else if (v is bool) w.WriteBooleanValue((bool)v);
            else if (v is long) w.WriteNumberValue((long)v);
            else if (v is double)
            {
                string s = ((double)v).ToString("R", CultureInfo.InvariantCulture);
                w.WriteRawValue(s.IndexOf('.') < 0 && s.IndexOf('E') < 0 ? s + ".0" : s, true);
            }
            else if (v is DateTime)
            {
                w.WriteStartObject();
                w.WriteString("__type", "Date");
                w.WriteString("iso", ((DateTime)v).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture));
                w.WriteEndObject();
            }
            else if (v is byte[])
            {
                w.WriteStartObject();
                w.WriteString("__type", "Bytes");
                w.WriteString("base64", System.Convert.ToBase64String((byte[])v));
                w.WriteEndObject();
            }
            else if (v is Dictionary<string, object>)
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)v) { w.WritePropertyName(kv.Key); WriteValue(w, kv.Value); }
                w.WriteEndObject();
            }
            else
            {
                w.WriteStartArray();
                foreach (object e in (IEnumerable)v) WriteValue(w, e);
                w.WriteEndArray();
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonElement type;
                    if (e.TryGetProperty("__type", out type))
                    {
                        if (type.GetString() == "Date")
                            return DateTime.Parse(e.GetProperty("iso").GetString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                        if (type.GetString() == "Bytes") return System.Convert.FromBase64String(e.GetProperty("base64").GetString());
                    }
                    return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    long l;
                    if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                default: return null;
            }
        }
    }
}
