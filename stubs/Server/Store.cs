// Stand-in for the game server: its data. Plain JSON trees (Dictionary<string, object>,
// List<object>, string, int, long, double, bool, null) read with LitJson, the data files under
// data/ and the users' state, kept in memory and saved to <GAME_SERVER_STATE>/state.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;
using Obj = System.Collections.Generic.Dictionary<string, object>;
using Arr = System.Collections.Generic.List<object>;

namespace GameServer
{
    /// <summary>JSON text to and from plain trees, and small readers for their values.</summary>
    internal static class Json
    {
        public static object Parse(string text)
        {
            return Plain(JsonMapper.ToObject(text));
        }

        private static object Plain(JsonData d)
        {
            if (d == null) return null;
            if (d.IsObject)
            {
                var o = new Obj();
                foreach (DictionaryEntry e in (IDictionary)d) o[(string)e.Key] = Plain((JsonData)e.Value);
                return o;
            }
            if (d.IsArray)
            {
                var a = new Arr();
                foreach (JsonData e in (IList)d) a.Add(Plain(e));
                return a;
            }
            if (d.IsString) return (string)d;
            if (d.IsInt) return (int)d;
            if (d.IsLong) return (long)d;
            if (d.IsDouble) return (double)d;
            if (d.IsBoolean) return (bool)d;
            return null;
        }

        public static string Write(object value, bool pretty = false)
        {
            var sb = new StringBuilder();
            var w = new JsonWriter(sb) { PrettyPrint = pretty };
            Write(w, value);
            return sb.ToString();
        }

        private static void Write(JsonWriter w, object v)
        {
            if (v == null) w.Write(null);
            else if (v is string) w.Write((string)v);
            else if (v is bool) w.Write((bool)v);
            else if (v is int) w.Write((int)v);
            else if (v is long) w.Write((long)v);
            else if (v is double || v is float) w.Write(Convert.ToDouble(v));
            else if (v is IDictionary)
            {
                w.WriteObjectStart();
                foreach (DictionaryEntry e in (IDictionary)v) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
                w.WriteObjectEnd();
            }
            else if (v is IEnumerable)
            {
                w.WriteArrayStart();
                foreach (var e in (IEnumerable)v) Write(w, e);
                w.WriteArrayEnd();
            }
            else w.Write(v.ToString());
        }

        public static object Clone(object v)
        {
            // Scalars are immutable (and LitJson writes no top-level scalar); containers are copied.
            return v is IDictionary || v is IList ? Parse(Write(v)) : v;
        }

        public static Obj O(object v) { return v as Obj; }
        public static Arr A(object v) { return v as Arr ?? new Arr(); }
        public static string S(object v) { return v == null ? string.Empty : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static int I(object v)
        {
            int n;
            if (v is string) return int.TryParse((string)v, out n) ? n : 0;
            return v == null ? 0 : Convert.ToInt32(v);
        }

        /// <summary>The first object of a list whose field equals the value (compared as text).</summary>
        public static Obj Find(Arr list, string field, object value)
        {
            return list.OfType<Obj>().FirstOrDefault(x => S(x.ContainsKey(field) ? x[field] : null) == S(value));
        }

        public static IEnumerable<Obj> Where(Arr list, string field, object value)
        {
            return list.OfType<Obj>().Where(x => S(x.ContainsKey(field) ? x[field] : null) == S(value));
        }
    }

    /// <summary>Master data, reply constants, the new-user template and the users' state.</summary>
    internal class Store
    {
        /// <summary>data/master.json: lists every user shares, by entity name.</summary>
        public readonly Obj Master;
        /// <summary>data/newuser.json: the state a registered user starts with.</summary>
        public readonly Obj NewUser;
        /// <summary>data/values.json: "replies" (constant keys per path) and "settings".</summary>
        public readonly Obj Replies;
        public readonly Obj Settings;

        /// <summary>A file "maintenance" in the state folder: while it is there every path answers
        /// return_cd 900 (Api.Answer); made and removed by hand, the server running.</summary>
        public readonly string MaintenanceFile;

        private readonly string m_StateFile;
        private readonly Obj m_State;

        public Store(string iDataDir, string iStateDir)
        {
            Master = Load(Path.Combine(iDataDir, "master.json"));
            NewUser = Load(Path.Combine(iDataDir, "newuser.json"));
            var values = Load(Path.Combine(iDataDir, "values.json"));
            Replies = Json.O(values["replies"]);
            Settings = Json.O(values["settings"]);

            Directory.CreateDirectory(iStateDir);
            m_StateFile = Path.Combine(iStateDir, "state.json");
            MaintenanceFile = Path.Combine(iStateDir, "maintenance");
            m_State = File.Exists(m_StateFile) ? Load(m_StateFile) : new Obj { { "next_user_id", 1 }, { "users", new Obj() } };
        }

        private static Obj Load(string iPath)
        {
            return (Obj)Json.Parse(File.ReadAllText(iPath, Encoding.UTF8));
        }

        private Obj Users { get { return (Obj)m_State["users"]; } }

        public IEnumerable<Obj> AllUsers { get { return Users.Values.OfType<Obj>(); } }

        /// <summary>The state of a user by id, or null.</summary>
        public Obj FindUser(int iUserId)
        {
            object u;
            return Users.TryGetValue(iUserId.ToString(), out u) ? (Obj)u : null;
        }

        public static Obj UserOf(Obj iState)
        {
            return (Obj)iState["TUserVEntity"];
        }

        /// <summary>Registers a user: a copy of the template with a new user_id and inquiry_id.</summary>
        public Obj CreateUser()
        {
            int id = Json.I(m_State["next_user_id"]);
            m_State["next_user_id"] = id + 1;
            var state = (Obj)Json.Clone(NewUser);
            state.Remove("_about");
            var user = UserOf(state);
            user["user_id"] = id;
            user["inquiry_id"] = NewInquiryId(id);
            // The user's own rows carry user_id too.
            foreach (var list in state.Values.OfType<Arr>())
                foreach (var row in list.OfType<Obj>())
                    if (row.ContainsKey("user_id")) row["user_id"] = id;
            Users[id.ToString()] = state;
            return state;
        }

        private string NewInquiryId(int iUserId)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var random = new Random(Environment.TickCount ^ iUserId);
            while (true)
            {
                var text = new string(Enumerable.Range(0, 10).Select(i => chars[random.Next(chars.Length)]).ToArray());
                if (!AllUsers.Any(s => Json.S(UserOf(s)["inquiry_id"]) == text)) return text;
            }
        }

        /// <summary>Writes the whole state file (through a temporary file, so a crash leaves the old one).</summary>
        public void Save()
        {
            var tmp = m_StateFile + ".tmp";
            File.WriteAllText(tmp, Json.Write(m_State, true), new UTF8Encoding(false));
            if (File.Exists(m_StateFile)) File.Delete(m_StateFile);
            File.Move(tmp, m_StateFile);
        }
    }
}
