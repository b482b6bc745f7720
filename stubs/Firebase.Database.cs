// Small working replacement for the Firebase Realtime Database (Firebase.Database): a JSON tree
// kept in database.json in the folder that BUSAR_DATA names, seeded on first use from
// database-seed.json beside the program. Each change is written to the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference GetReference(string path) { return new DatabaseReference(path); }

        static string DatabaseFile { get { return Path.Combine(LocalData.Folder, "database.json"); } }

        internal static JsonObject Load()
        {
            string file = File.Exists(DatabaseFile) ? DatabaseFile : LocalData.Shipped("database-seed.json");
            return JsonNode.Parse(File.ReadAllText(file)).AsObject();
        }

        internal static void Save(JsonObject root)
        {
            Directory.CreateDirectory(LocalData.Folder);
            File.WriteAllText(DatabaseFile, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>A stored value as the SDK hands it out: a leaf, a list for keys "0", "1", ..., or a dictionary.</summary>
        internal static object ToValue(JsonNode node)
        {
            if (node == null) return null;
            if (node is JsonValue)
            {
                JsonElement e = node.GetValue<JsonElement>();
                if (e.ValueKind == JsonValueKind.String) return e.GetString();
                if (e.ValueKind == JsonValueKind.Number) return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                return e.ValueKind == JsonValueKind.True;
            }
            JsonObject o = node.AsObject();
            if (o.Count > 0 && o.Select((p, i) => p.Key == i.ToString()).All(b => b))
                return o.Select(p => ToValue(p.Value)).ToList();
            return o.ToDictionary(p => p.Key, p => ToValue(p.Value));
        }

        /// <summary>A value as it is stored: a list becomes an object with keys "0", "1", ...</summary>
        internal static JsonNode ToNode(object value)
        {
            if (value == null) return null;
            if (value is IDictionary)
            {
                JsonObject o = new JsonObject();
                foreach (DictionaryEntry d in (IDictionary)value) o[d.Key.ToString()] = ToNode(d.Value);
                return o;
            }
            if (value is IList)
            {
                JsonObject o = new JsonObject();
                int i = 0;
                foreach (object item in (IList)value) o[(i++).ToString()] = ToNode(item);
                return o;
            }
            return JsonValue.Create(JsonSerializer.SerializeToElement(value));
        }

        internal static string[] Split(string path)
        {
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static JsonNode Find(JsonNode node, string path)
        {
            foreach (string key in Split(path))
                node = node is JsonObject ? node.AsObject()[key] : null;
            return node;
        }
    }

    public class DatabaseReference
    {
        static long lastPush;
        readonly string path;

        internal DatabaseReference(string path) { this.path = string.Join("/", FirebaseDatabase.Split(path)); }

        public string Key { get { return FirebaseDatabase.Split(path).LastOrDefault(); } }

        /// <summary>A child with a new unique key that sorts after every earlier one.</summary>
        public DatabaseReference Push()
        {
            // Keys here are a dash and 19 digits of UTC ticks, raised by one when the clock has
            // not passed the last key. Firebase generates 20-character push IDs instead; these
            // still sort in creation order.
            long stamp = Math.Max(DateTime.UtcNow.Ticks, Interlocked.Increment(ref lastPush));
            lastPush = stamp;
            return new DatabaseReference(path + "/-" + stamp.ToString("D19"));
        }

        void Set(JsonObject root, string relative, object value)
        {
            string[] keys = FirebaseDatabase.Split(path + "/" + relative);
            JsonObject node = root;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                if (!(node[keys[i]] is JsonObject)) node[keys[i]] = new JsonObject();
                node = node[keys[i]].AsObject();
            }
            node[keys[keys.Length - 1]] = FirebaseDatabase.ToNode(value);
        }

        /// <summary>
        /// The transaction runs once, synchronously, on the file's current content. Firebase may
        /// rerun it on conflicts and completes the task later.
        /// </summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            JsonObject root = FirebaseDatabase.Load();
            MutableData data = new MutableData { Value = FirebaseDatabase.ToValue(FirebaseDatabase.Find(root, path)) };
            TransactionResult result = transaction(data);
            if (result.success)
            {
                Set(root, "", data.Value);
                FirebaseDatabase.Save(root);
            }
            return Task.FromResult(new DataSnapshot(Key, FirebaseDatabase.Find(root, path)));
        }

        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            JsonObject root = FirebaseDatabase.Load();
            foreach (KeyValuePair<string, object> pair in update) Set(root, pair.Key, pair.Value);
            FirebaseDatabase.Save(root);
            return Task.CompletedTask;
        }

        /// <summary>Raised, after the subscribing call returns, once for each child the path holds.</summary>
        public event EventHandler<ChildChangedEventArgs> ChildAdded
        {
            // Only the children present when a handler subscribes are reported, each once. Later
            // additions raise nothing, unlike Firebase, which keeps listening, and removing a
            // handler has no effect.
            add
            {
                EventHandler<ChildChangedEventArgs> handler = value;
                Task.Factory.StartNew(() =>
                {
                    JsonNode node = FirebaseDatabase.Find(FirebaseDatabase.Load(), path);
                    if (node is JsonObject)
                        foreach (KeyValuePair<string, JsonNode> child in node.AsObject().ToList())
                            handler(this, new ChildChangedEventArgs { Snapshot = new DataSnapshot(child.Key, child.Value) });
                }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);
            }
            remove { }
        }
    }

    public class DataSnapshot
    {
        readonly JsonNode node;
        internal DataSnapshot(string key, JsonNode node) { Key = key; this.node = node; }

        public string Key { get; }
        public object Value { get { return FirebaseDatabase.ToValue(node); } }
        public bool Exists { get { return node != null; } }
        public long ChildrenCount { get { return node is JsonObject ? node.AsObject().Count : 0; } }

        public IEnumerable<DataSnapshot> Children
        {
            get { return node is JsonObject ? node.AsObject().Select(p => new DataSnapshot(p.Key, p.Value)).ToList() : new List<DataSnapshot>(); }
        }

        /// <summary>The node at a relative path; "/" is this node.</summary>
        public DataSnapshot Child(string path)
        {
            string[] keys = FirebaseDatabase.Split(path);
            return new DataSnapshot(keys.Length == 0 ? Key : keys.Last(), FirebaseDatabase.Find(node, path));
        }
    }

    public class MutableData
    {
        public object Value { get; set; }
    }

    public class TransactionResult
    {
        internal bool success;
        /// <summary>
        /// Only Success exists, and it ignores its argument. What gets stored is whatever the
        /// transaction left in data.Value.
        /// </summary>
        public static TransactionResult Success(MutableData data) { return new TransactionResult { success = true }; }
    }

    public class DatabaseError
    {
        /// <summary>
        /// Message is always null in this stub, and ChildChangedEventArgs never carries an error.
        /// </summary>
        public string Message { get; }
    }

    public class ChildChangedEventArgs : EventArgs
    {
        public DataSnapshot Snapshot { get; internal set; }
        public DatabaseError DatabaseError { get; }
    }
}
