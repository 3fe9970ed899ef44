// Stand-in for the Unity engine's serialization and assets: the defaults that serialized fields get,
// component copies for Instantiate, ScriptableObjects read from Resources/<name>.json, and the
// placeholders that stand for prefabs, bundles and art. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string n) { } }
    /// <summary>AddComponent adds the components a class requires first, as the engine does.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)] public sealed class RequireComponent : Attribute { public readonly Type[] types; public RequireComponent(params Type[] t) { types = t; } }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so);
            return so;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
    }
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The folder that holds Resources/*.json; the program's own folder by default.</summary>
        public static string root = AppContext.BaseDirectory;

        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(root, "Resources", path + ".json");
            if (File.Exists(file))
            {
                if (type == typeof(TextAsset)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                Type t = type != null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? type : Serialization.FindGameType(Path.GetFileName(path));
                if (t != null && typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    ScriptableObject so = ScriptableObject.CreateInstance(t);
                    so.name = Path.GetFileName(path);
                    Serialization.Populate(so, File.ReadAllText(file));
                    return so;
                }
            }
            return Serialization.Placeholder(Path.GetFileName(path), type);
        }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load(path, typeof(T)) }; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !f.Name.Contains("<"))
                        yield return f;
        }
        static bool IsGameType(Type t) { return t.Assembly != typeof(Object).Assembly && !t.Assembly.FullName.StartsWith("System") && !t.Assembly.FullName.StartsWith("Newtonsoft"); }

        /// <summary>What the engine gives serialized fields that hold nothing: empty strings,
        /// lists and arrays, and new instances of [Serializable] classes.</summary>
        public static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 6) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && IsGameType(ft)
                         && ft.GetConstructor(Type.EmptyTypes) != null && ft != obj.GetType())
                {
                    v = Activator.CreateInstance(ft);
                    FillDefaults(v, depth + 1);
                }
                if (v != null) f.SetValue(obj, v);
            }
        }

        internal static Component CloneComponent(Component c)
        {
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            Component copy = (Component)clone.Invoke(c, null);
            copy.destroyed = false;
            if (copy is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v is IList list && !(v is Array) && v.GetType().IsGenericType)
                {
                    IList l2 = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object o in list) l2.Add(o);
                    f.SetValue(copy, l2);
                }
                else if (v is Array a) f.SetValue(copy, a.Clone());
            }
            return copy;
        }

        internal static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is IList list && !(v is string))
                        for (int i = 0; i < list.Count; i++)
                            if (list[i] is Object lo && map.TryGetValue(lo, out Object ln)) list[i] = ln;
                }
        }

        static readonly Dictionary<string, Type> gameTypes = new Dictionary<string, Type>();
        /// <summary>The game's type of that name (not one of the stand-in's own), or null.</summary>
        public static Type FindGameType(string name)
        {
            if (gameTypes.TryGetValue(name, out Type t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a == typeof(Object).Assembly || a.IsDynamic) continue;
                // Asset names are often the class name in lower case (tssceneobj: TSSceneObj).
                try { Type[] ts = a.GetTypes(); t = ts.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x))
                        ?? ts.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && typeof(Object).IsAssignableFrom(x)); } catch (ReflectionTypeLoadException) { }
                if (t != null) break;
            }
            gameTypes[name] = t;
            return t;
        }

        /// <summary>A prefab, bundle or piece of art that is not here: art of the asked type is a blank
        /// asset; anything else is a GameObject named after it that carries the game's component of
        /// that name (its serialized fields read from Resources/<name>.json when there is one), whose
        /// empty object fields get blank children of their type.</summary>
        public static Object Placeholder(string name, Type type = null)
        {
            if (type != null && type != typeof(GameObject) && type != typeof(Object) && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                Object art = (Object)Activator.CreateInstance(type, true);
                art.name = name;
                return art;
            }
            GameObject go = new GameObject(name);
            go.SetActive(false);
            Type game = FindGameType(name) ?? PrefabComponent(name);
            if (game != null && typeof(Component).IsAssignableFrom(game) && !game.IsAbstract)
                Build(go.AddComponent(game), 0, new HashSet<Type> { game });
            if (type != null && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type) ?? go.AddComponent(type);
            return go;
        }

        /// <summary>The game's component of a prefab that is named otherwise (a state's effect), as
        /// its Resources/<prefab name>.json names it: {"component": "BuffFx"}.</summary>
        static Type PrefabComponent(string name)
        {
            string file = Path.Combine(Resources.root, "Resources", name + ".json");
            return File.Exists(file) ? FindGameType((string)JObject.Parse(File.ReadAllText(file))["component"]) : null;
        }

        /// <summary>A child of a prefab's layout: its path under the component's object, its
        /// components (the game's or the engine's, by class name), those of them that start disabled,
        /// and whether it starts active.</summary>
        class Part
        {
            public string name = "";
            public List<string> components = new List<string>();
            public List<string> disabled = new List<string>();
            public bool active = true;
        }

        /// <summary>A component of a prefab that is not here, built from its layout: its data, its
        /// named children, then blank children for the object fields that these leave empty.</summary>
        static void Build(Component c, int depth, HashSet<Type> chain)
        {
            FillBlanks(c, depth, chain, ReadData(c, depth, chain));
        }

        /// <summary>The component's own data (a scene object's serialized fields, such as the tower's
        /// floors, or a part's row prefab) and its layout ("children", a list of Part) may be kept in
        /// Resources/<component name>.json. Returns the children made, by name.</summary>
        static Dictionary<string, Transform> ReadData(Component c, int depth, HashSet<Type> chain)
        {
            Dictionary<string, Transform> made = new Dictionary<string, Transform>();
            string data = Path.Combine(Resources.root, "Resources", c.GetType().Name + ".json");
            if (!File.Exists(data)) return made;
            string json = File.ReadAllText(data);
            Populate(c, json);
            JToken children = JObject.Parse(json)["children"];
            if (children == null) return made;
            foreach (Part p in children.ToObject<List<Part>>())
            {
                Transform t = c.transform;
                foreach (string n in p.name.Split('/')) made[n] = t = t.Find(n) ?? Child(t, n);
                foreach (string typeName in p.components)
                {
                    Type type = FindGameType(typeName) ?? typeof(Object).Assembly.GetTypes().First(x => x.Name == typeName);
                    Component pc = t.GetComponent(type) ?? Add(t.gameObject, type, depth, chain);
                    if (p.disabled.Contains(typeName)) ((Behaviour)pc).enabled = false;
                }
                if (!p.active) t.gameObject.SetActive(false);
            }
            return made;
        }

        static Transform Child(Transform parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child.transform;
        }

        /// <summary>The component added to go; the game's own is built from its layout in turn.</summary>
        static Component Add(GameObject go, Type type, int depth, HashSet<Type> chain)
        {
            Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            if (IsGameType(type) && depth < 3 && chain.Add(type)) { Build(c, depth + 1, chain); chain.Remove(type); }
            return c;
        }

        /// <summary>The value of an object field: the layout's child of that name, else a blank child
        /// (a label that code sizes a collider for, a clickable title, carries one in its prefab).</summary>
        static object Fill(Component c, string name, Type type, int depth, HashSet<Type> chain, Dictionary<string, Transform> made)
        {
            if (!made.TryGetValue(name, out Transform t))
            {
                t = Child(c.transform, name);
                if (type == typeof(UILabel)) t.gameObject.AddComponent<BoxCollider>();
            }
            if (type == typeof(GameObject)) return t.gameObject;
            return t.GetComponent(type) ?? Add(t.gameObject, type, depth, chain);
        }

        static void FillBlanks(Component c, int depth, HashSet<Type> chain, Dictionary<string, Transform> made)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                // An array or list of objects with empty entries (its length set in code or in
                // Resources/<name>.json) gets a blank child of the element type for each.
                if (f.GetValue(c) is IList items)
                {
                    Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : null;
                    for (int i = 0; et != null && !et.IsAbstract && (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) && i < items.Count; i++)
                        if (!(items[i] is Object e && e != null)) items[i] = Fill(c, f.Name + "[" + i + "]", et, depth, chain, made);
                    continue;
                }
                if (f.GetValue(c) != null && !(f.GetValue(c) is Object o && o == null)) continue;
                Type ft = f.FieldType;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && depth < 3)
                    f.SetValue(c, Fill(c, f.Name, ft, depth, chain, made));
                // Blank art; a data table is only what the component's own data gives (a component that
                // code adds at run time has none, and loads its table itself).
                else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && !typeof(Component).IsAssignableFrom(ft) && !typeof(ScriptableObject).IsAssignableFrom(ft)
                         && ft.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (!IsGameType(objectType) && !typeof(Object).IsAssignableFrom(objectType)) return base.GetSerializableMembers(objectType);
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        /// <summary>A prefab field in Resources/<name>.json (a GameObject or a component) is written as
        /// the name of the placeholder that stands for the prefab (a row prefab that carries the game's
        /// component of that name).</summary>
        class PrefabConverter : JsonConverter
        {
            public override bool CanWrite { get { return false; } }
            public override bool CanConvert(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                if (r.TokenType == JsonToken.String) return Placeholder((string)r.Value, t);
                r.Skip();
                return existing;
            }
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) { throw new NotSupportedException(); }
        }

        /// <summary>Json settings that read and write serialized fields as the engine sees them.</summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Converters = { new PrefabConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static void Populate(object target, string json) { JsonConvert.PopulateObject(json, target, Settings); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Settings); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, Settings); }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return Serialization.ToJson(obj); }
        public static T FromJson<T>(string json) { return (T)Serialization.FromJson(json, typeof(T)); }
        public static void FromJsonOverwrite(string json, object target) { Serialization.Populate(target, json); }
    }
}
