// Stand-in for the Unity engine (UnityEngine): Resources (assets from the Resources folder, prefabs as JSON)
// and Unity's serialization (Instantiate cloning, default values of serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        // PATH.json prefab, PATH.txt TextAsset, PATH.ttf Font, PATH.clip AudioClip, PATH.mixer AudioMixer; null when absent.
        public static Object Load(string path)
        {
            if (s_Cache.TryGetValue(path, out Object asset))
                return asset;
            string file = Path.Combine(EngineHost.ResourcesPath, path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".json"))
                return Prefabs.Load(path, file + ".json", s_Cache);
            if (File.Exists(file + ".txt"))
                asset = new TextAsset(File.ReadAllText(file + ".txt"));
            else if (File.Exists(file + ".ttf"))
                asset = new Font();
            else if (File.Exists(file + ".clip"))
            {
                string text = File.ReadAllText(file + ".clip").Trim();
                asset = new AudioClip(text.Length == 0 ? 0 : float.Parse(text, CultureInfo.InvariantCulture));
            }
            else if (File.Exists(file + ".mixer"))
                asset = new Audio.AudioMixer();
            else
                return null;
            asset.name = name;
            s_Cache[path] = asset;
            return asset;
        }

        // For a Component type and a prefab: the prefab root's component.
        public static T Load<T>(string path) where T : Object
        {
            // Only the first file found in the extension order is looked at, so with both
            // PATH.json and PATH.txt present a request for a TextAsset yields null, while Unity
            // picks among the assets at the path the one of the requested type.
            Object asset = Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
                return go.GetComponent(typeof(T)) as T;
            return asset as T;
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            string key = "builtin:" + path;
            if (s_Cache.TryGetValue(key, out Object asset))
                return asset;
            // Past the cache, any type but Font gives null and any path gives a new Font named
            // after its file name, while Unity returns only the built-in resources it actually
            // ships.
            if (type != typeof(Font))
                return null;
            asset = new Font { name = Path.GetFileNameWithoutExtension(path) };
            s_Cache[key] = asset;
            return asset;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }
    }

    // Prefab JSON: {"name", "active", "position", "scale", "components":[{"type", member: value...}], "children":[...]}
    internal static class Prefabs
    {
        static Dictionary<string, Type> s_Types;

        internal static GameObject Load(string path, string file, Dictionary<string, Object> cache)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
                GameObject root = Build(doc.RootElement, null, pending, Path.GetFileName(path), file);
                cache[path] = root;     // before references, so a prefab may refer back to itself
                foreach ((Component c, JsonElement e) in pending)
                    SetMembers(c, e, true, root, file);
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending, string defaultName, string file)
        {
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            GameObject go = new GameObject(name, false);
            if (!(parent is null))
                go.transform.SetParent(parent, false);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "name":
                        break;
                    case "active":
                        go.m_ActiveSelf = p.Value.GetBoolean();
                        break;
                    case "position":
                        go.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), go, file);
                        break;
                    case "scale":
                        go.transform.localScale = (Vector3)Convert(p.Value, typeof(Vector3), go, file);
                        break;
                    case "components":
                        foreach (JsonElement ce in p.Value.EnumerateArray())
                        {
                            Type type = FindType(ce.GetProperty("type").GetString(), file);
                            Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                            pending.Add((c, ce));
                        }
                        break;
                    case "children":
                        foreach (JsonElement ce in p.Value.EnumerateArray())
                            Build(ce, go.transform, pending, "GameObject", file);
                        break;
                    default:
                        throw new InvalidDataException(file + ": unknown key '" + p.Name + "' on " + name);
                }
            }
            return go;
        }

        /// <summary>
        /// Unlike Unity's deserializer, which fills only serialized fields and silently drops data
        /// under names it does not know, this sets any instance field or writable property found up
        /// the type chain and throws InvalidDataException for an unknown name.
        /// </summary>
        static void SetMembers(object target, JsonElement e, bool isComponent, GameObject root, string file)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (isComponent && p.Name == "type")
                    continue;
                FieldInfo field = null;
                for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
                    field = t.GetField(p.Name, flags);
                if (field != null)
                {
                    field.SetValue(target, Convert(p.Value, field.FieldType, root, file));
                    continue;
                }
                PropertyInfo property = null;
                for (Type t = target.GetType(); t != null && property == null; t = t.BaseType)
                    property = t.GetProperty(p.Name, flags);
                if (property == null || !property.CanWrite)
                    throw new InvalidDataException(file + ": " + target.GetType().Name + " has no member '" + p.Name + "'");
                property.SetValue(target, Convert(p.Value, property.PropertyType, root, file));
            }
        }

        static object Convert(JsonElement v, Type t, GameObject root, string file)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive)
            {
                if (t != typeof(float) && t != typeof(double) && v.TryGetInt64(out long l))
                    return System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Quaternion))
            {
                float[] a = new float[3];
                int i = 0;
                foreach (JsonElement x in v.EnumerateArray())
                    a[i++] = (float)x.GetDouble();
                if (t == typeof(Vector2))
                    return new Vector2(a[0], a[1]);
                return t == typeof(Vector3) ? (object)new Vector3(a[0], a[1], a[2]) : Quaternion.Euler(a[0], a[1], a[2]);
            }
            if (typeof(Object).IsAssignableFrom(t))
                return Reference(v.GetString(), t, root, file);
            if (t.IsArray)
            {
                Type elementType = t.GetElementType();
                Array array = Array.CreateInstance(elementType, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in v.EnumerateArray())
                    array.SetValue(Convert(x, elementType, root, file), i++);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in v.EnumerateArray())
                    list.Add(Convert(x, t.GetGenericArguments()[0], root, file));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object && Serialization.IsSerializableClass(t))
            {
                object obj = Activator.CreateInstance(t, true);
                Serialization.FillDefaults(obj, 1);
                SetMembers(obj, v, false, root, file);
                return obj;
            }
            throw new InvalidDataException(file + ": cannot read " + v.GetRawText() + " as " + t);
        }

        // "." the root, "A/B" a path under the root, "res:PATH" another asset.
        static Object Reference(string path, Type t, GameObject root, string file)
        {
            Object found;
            if (path.StartsWith("res:"))
                found = Resources.Load(path.Substring(4));
            else if (path == ".")
                found = root;
            else
                found = root.transform.Find(path)?.m_GameObject;
            if (!(found is null))
            {
                if (t.IsInstanceOfType(found))
                    return found;
                if (found is GameObject go && typeof(Component).IsAssignableFrom(t))
                {
                    Component c = go.GetComponent(t);
                    if (!(c is null))
                        return c;
                }
            }
            throw new InvalidDataException(file + ": no " + t.Name + " at '" + path + "'");
        }

        // A component class by short or full name, from any loaded assembly.
        static Type FindType(string name, string file)
        {
            if (s_Types != null && s_Types.TryGetValue(name, out Type type))
                return type;
            ScanTypes();
            if (!s_Types.ContainsKey(name))
            {
                try
                {
                    Assembly.Load("Game");
                }
                catch (Exception)
                {
                }
                ScanTypes();
            }
            if (s_Types.TryGetValue(name, out type))
                return type;
            throw new InvalidDataException(file + ": unknown component type '" + name + "'");
        }

        static void ScanTypes()
        {
            s_Types = new Dictionary<string, Type>();
            Assembly engine = typeof(Component).Assembly;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != engine && !Array.Exists(asm.GetReferencedAssemblies(), a => a.Name == engine.GetName().Name))
                    continue;
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                        continue;
                    s_Types[t.FullName] = t;
                    s_Types.TryAdd(t.Name, t);
                }
            }
        }
    }

    // Which fields Unity serializes, and what it does with them.
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsSerializableClass(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsGenericType && !t.IsArray
                && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (t.IsGenericType)
                return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], false);
            return IsSerializableClass(t);
        }

        // Public fields and [SerializeField] ones: not static, const, readonly or [NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        // As Unity's serializer leaves them: strings "", arrays and lists empty, [Serializable] classes created.
        internal static void FillDefaults(object obj, int depth)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    if (t == typeof(string))
                        value = "";
                    else if (t.IsArray)
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                        value = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t) && !t.IsValueType && depth < 7)
                        value = Activator.CreateInstance(t, true);
                    f.SetValue(obj, value);
                }
                if (value != null && IsSerializableClass(t) && !t.IsValueType && depth < 7)
                    FillDefaults(value, depth + 1);
            }
        }

        // Clones the hierarchy of a GameObject (or of a Component's object, returning the clone's component).
        internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            // An asset that is neither a GameObject nor a Component is copied by a shallow
            // MemberwiseClone and keeps its name, while Unity copies the asset's serialized data
            // and appends "(Clone)" to the name.
            if (source is null)
                return original.CloneAsset();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            GameObject root = CloneTree(source, null, map, created);
            root.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.localPosition = position.Value;
                root.transform.localRotation = rotation;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component c && !(c is Transform))
                {
                    CopyFields(pair.Key, c, map);
                    if (c is Behaviour b)
                        b.m_Enabled = ((Behaviour)pair.Key).m_Enabled;
                }
            }
            foreach (GameObject go in created)
                EngineHost.Register(go);
            if (root.activeInHierarchy)
                Lifecycle.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(source.name, false);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (!(parent is null))
                go.transform.SetParent(parent, false);
            map[source] = go;
            map[source.transform] = go.transform;
            created.Add(go);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
                CloneTree(child.m_GameObject, go.transform, map, created);
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
        }

        static object CopyValue(object value, Type t, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || t.IsPrimitive || t.IsEnum)
                return value;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Type elementType = t.GetElementType();
                Array copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), elementType, map), i);
                return copy;
            }
            if (value is IList list)
            {
                Type elementType = t.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object x in list)
                    copy.Add(CopyValue(x, elementType, map));
                return copy;
            }
            if (IsSerializableClass(value.GetType()))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
