// Stand-in for LeanCloud's storage SDK (the game's backend): AVQuery, filtering, ordering and limiting the rows of the in-process store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LeanCloud
{
    // Immutable, as in the SDK: every Where/OrderBy/Limit returns a new query.
    public class AVQuery<T> where T : AVObject
    {
        readonly string className;
        List<Tuple<string, string, object>> conditions = new List<Tuple<string, string, object>>();
        List<Tuple<string, bool>> order = new List<Tuple<string, bool>>();
        int limit = 100; // the server's default page

        public AVQuery() : this(typeof(T) == typeof(AVUser) ? "_User" : typeof(T) == typeof(AVInstallation) ? "_Installation" : null) { }

        public AVQuery(string className) { this.className = className; }

        AVQuery<T> With(Action<AVQuery<T>> change)
        {
            AVQuery<T> q = (AVQuery<T>)MemberwiseClone();
            q.conditions = new List<Tuple<string, string, object>>(conditions);
            q.order = new List<Tuple<string, bool>>(order);
            change(q);
            return q;
        }

        AVQuery<T> Where(string key, string op, object value)
        {
            return With(q =>
            {
                if (op == "$eq") q.conditions.RemoveAll(c => c.Item1 == key);
                q.conditions.Add(Tuple.Create(key, op, Store.Normalize(value)));
            });
        }

        public AVQuery<T> WhereEqualTo(string key, object value) { return Where(key, "$eq", value); }
        public AVQuery<T> WhereNotEqualTo(string key, object value) { return Where(key, "$ne", value); }
        public AVQuery<T> WhereLessThanOrEqualTo(string key, object value) { return Where(key, "$lte", value); }
        public AVQuery<T> WhereGreaterThan(string key, object value) { return Where(key, "$gt", value); }
        public AVQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { return Where(key, "$gte", value); }

        public AVQuery<T> OrderBy(string key) { return With(q => { q.order.Clear(); q.order.Add(Tuple.Create(key, false)); }); }
        public AVQuery<T> OrderByDescending(string key) { return With(q => { q.order.Clear(); q.order.Add(Tuple.Create(key, true)); }); }
        /// <summary>
        /// Any count is kept as given, a negative one giving no rows; LeanCloud's server caps a
        /// query at 1000 rows.
        /// </summary>
        public AVQuery<T> Limit(int count) { return With(q => q.limit = count); }

        public AVTask<IEnumerable<T>> FindAsync() { return new AVTask<IEnumerable<T>>(Find); }

        public AVTask<T> GetAsync(string objectId)
        {
            return new AVTask<T>(() =>
            {
                Dictionary<string, object> row = Store.Rows(className).FirstOrDefault(r => Equals(r["objectId"], objectId));
                if (row == null) throw new AVException("Object not found.");
                return (T)Store.FromRow(typeof(T), className, row);
            });
        }

        IEnumerable<T> Find()
        {
            IEnumerable<Dictionary<string, object>> rows = Store.Rows(className).Where(Matches);
            IOrderedEnumerable<Dictionary<string, object>> sorted = null;
            foreach (Tuple<string, bool> o in order)
            {
                Func<Dictionary<string, object>, object> key = r => { object v; r.TryGetValue(o.Item1, out v); return v; };
                sorted = o.Item2 ? rows.OrderByDescending(key, Store.Comparer) : rows.OrderBy(key, Store.Comparer);
                rows = sorted;
            }
            return rows.Take(limit).Select(r => (T)Store.FromRow(typeof(T), className, r)).ToList();
        }

        // Mongo-like: a row without the key matches only $ne (and $eq null).
        bool Matches(Dictionary<string, object> row)
        {
            foreach (Tuple<string, string, object> c in conditions)
            {
                object v;
                bool has = row.TryGetValue(c.Item1, out v) && v != null;
                int? cmp = has && c.Item3 != null ? Store.Compare(v, c.Item3) : null;
                bool ok;
                switch (c.Item2)
                {
                    case "$eq": ok = c.Item3 == null ? !has : cmp == 0; break;
                    case "$ne": ok = c.Item3 == null ? has : cmp != 0; break;
                    case "$lte": ok = cmp <= 0; break;
                    case "$gt": ok = cmp > 0; break;
                    default: ok = cmp >= 0; break;
                }
                if (!ok) return false;
            }
            return true;
        }

        // The conditions in the REST API's "where" form, for the recorded push.
        internal Dictionary<string, object> WhereJson()
        {
            Dictionary<string, object> w = new Dictionary<string, object>();
            foreach (Tuple<string, string, object> c in conditions)
            {
                object v = c.Item2 == "$eq" ? c.Item3 : new Dictionary<string, object> { { c.Item2, c.Item3 } };
                w[c.Item1] = v;
            }
            return w;
        }
    }
}
