// Stand-in for LeanCloud's storage SDK (the game's backend): AVObject, AVUser, AVInstallation, AVACL, AVPush, AVException, as rows of the in-process store (Store.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace LeanCloud
{
    public class AVObject
    {
        internal readonly Dictionary<string, object> data = new Dictionary<string, object>();
        internal readonly HashSet<string> dirty = new HashSet<string>();

        public AVObject(string className) { ClassName = className; }

        public string ClassName { get; }
        public string ObjectId { get; internal set; }
        public DateTime? CreatedAt { get; internal set; }
        /// <summary>
        /// Saving never writes the ACL, and no read or write is checked against it. LeanCloud's
        /// server stores the ACL and enforces it.
        /// </summary>
        public AVACL ACL { get; set; }

        public object this[string key]
        {
            get { return data[key]; }
            set { data[key] = value; dirty.Add(key); }
        }

        public T Get<T>(string key) { return Convert<T>(data[key]); }

        public bool TryGetValue<T>(string key, out T result)
        {
            object v;
            result = default(T);
            if (!data.TryGetValue(key, out v)) return false;
            try { result = Convert<T>(v); return true; }
            catch (InvalidCastException) { return false; }
        }

        // Numbers come back from the store as long/double, so primitive types convert; anything
        // else must already be of the asked type.
        static T Convert<T>(object v)
        {
            if (v is T) return (T)v;
            if (typeof(T).IsPrimitive && v is IConvertible)
                return (T)System.Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
            return (T)v;
        }

        public AVTask SaveAsync() { return new AVTask(() => Store.Save(this)); }

        public AVTask DeleteAsync() { return new AVTask(() => Store.Delete(this)); }
    }

    public class AVUser : AVObject
    {
        static AVUser current;
        internal string password;

        public AVUser() : base("_User") { }

        public string Username
        {
            get { object v; data.TryGetValue("username", out v); return v as string; }
            set { this["username"] = value; }
        }

        public string Password { set { password = value; } }

        public static AVUser CurrentUser
        {
            get { Store.Load(); return current; }
            internal set { current = value; }
        }

        public static AVQuery<AVUser> Query { get { return new AVQuery<AVUser>("_User"); } }

        public AVTask SignUpAsync()
        {
            return new AVTask(() =>
            {
                if (string.IsNullOrEmpty(Username)) throw new AVException("Username is missing or empty");
                if (string.IsNullOrEmpty(password)) throw new AVException("Password is missing or empty");
                if (Store.FindUser(Username) != null) throw new AVException("Username has already been taken.");
                Store.Save(this);
                CurrentUser = this;
            });
        }

        public static AVTask<AVUser> LogInAsync(string username, string password)
        {
            return new AVTask<AVUser>(() =>
            {
                Dictionary<string, object> row = Store.FindUser(username);
                if (row == null) throw new AVException("Could not find user.");
                if (!Equals(row["password"], password)) throw new AVException("The username and password mismatch.");
                AVUser user = (AVUser)Store.FromRow(typeof(AVUser), "_User", row);
                CurrentUser = user;
                return user;
            });
        }
    }

    public class AVInstallation : AVObject
    {
        public AVInstallation() : base("_Installation") { }
    }

    public class AVACL
    {
        readonly Dictionary<string, bool> write = new Dictionary<string, bool>();

        public bool PublicReadAccess { get; set; }

        public void SetWriteAccess(AVUser user, bool allowed) { write[user == null ? "" : user.ObjectId ?? ""] = allowed; }
    }

    // Nothing is sent: the push is kept as a row of the class "_Push".
    public class AVPush
    {
        public string Alert { get; set; }
        public AVQuery<AVInstallation> Query { get; set; }

        public AVTask SendAsync()
        {
            return new AVTask(() =>
            {
                AVObject push = new AVObject("_Push");
                push["alert"] = Alert;
                push["where"] = Query == null ? new Dictionary<string, object>() : Query.WhereJson();
                Store.Save(push);
            });
        }
    }

    public class AVException : Exception
    {
        /// <summary>
        /// This exception carries only a message. LeanCloud's AVException also carries an error
        /// code.
        /// </summary>
        public AVException(string message) : base(message) { }
    }

    // The tasks the stand-in returns are complete when returned, as if the server had answered at once;
    // a continuation is scheduled as .NET does (on the frame's scheduler when asked for in a frame).
    public class AVTask : Task
    {
        internal AVTask(Action action) : base(action) { RunSynchronously(); }
    }

    public class AVTask<T> : Task<T>
    {
        internal AVTask(Func<T> func) : base(func) { RunSynchronously(); }
    }
}
