// Part of the engine stand-in (stands in for Unity's scene and prefab serialization): builds objects from the plain
// data files (Resources/Scenes/<name>.json and other JSON resources), applies serialized values, gives every serialized
// reference still empty (unless the data gives it as null) a blank placeholder, and copies serialized values for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class SceneData
    {
        private static readonly string[] SpecKeys = { "name", "active", "children", "asset", "tag", "$type" };
        private static readonly string[] EngineStateFields = { "owner", "parentTransform", "children", "awoken", "onEnableCalled", "started", "destroyed", "instanceId", "objectName", "sceneRecord", "components" };
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        private static readonly Dictionary<Type, FieldInfo[]> serializedFieldCache = new Dictionary<Type, FieldInfo[]>();
        private const int MaxAssetDepth = 4;
        private static int assetDepth;
        // References given as null in the data: left empty (None in Unity's inspector), no placeholder.
        private static readonly ConditionalWeakTable<object, HashSet<string>> noneFields = new ConditionalWeakTable<object, HashSet<string>>();

        internal static string ResourcesRoot => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

        #region Types

        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out Type cached)) return cached;
            LoadGameAssembly();
            Type[] all = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .OrderBy(a => a == typeof(Object).Assembly ? 1 : 0)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false))
                .ToArray();
            Type found = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name);
            if (found != null) typeCache[name] = found;
            return found;
        }

        /// <summary>The game's scripts are the assembly Unity names Assembly-CSharp; it is loaded before its types are looked up by name.</summary>
        private static void LoadGameAssembly()
        {
            try
            {
                Assembly.Load("Assembly-CSharp");
            }
            catch (IOException)
            {
            }
        }

        internal static Type ConcreteType(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface) return type;
            Type[] candidates = type.Assembly.GetTypes().Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != type.Assembly).SelectMany(SafeTypes))
                .Where(t => !t.IsAbstract && !t.IsInterface && type.IsAssignableFrom(t) && !t.ContainsGenericParameters)
                .ToArray();
            return candidates.FirstOrDefault(t => t.BaseType == type) ?? candidates.FirstOrDefault()
                ?? throw new ArgumentException($"No concrete type for {type.Name}");
        }

        private static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        private static bool IsUnityObject(Type t) => typeof(Object).IsAssignableFrom(t);

        private static bool IsSerializableClass(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !IsUnityObject(t) && !t.IsArray && !t.IsAbstract && !t.IsInterface
            && (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(List<>))
            && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        private static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        private static bool IsSerializableType(Type t)
        {
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializableType(element);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || IsUnityObject(t) || IsSerializableClass(t);
        }

        /// <summary>Fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (IsSerializableType(f.FieldType)) list.Add(f);
                }
            }
            cached = list.ToArray();
            serializedFieldCache[type] = cached;
            return cached;
        }

        #endregion

        #region Loading

        internal static void LoadScene(SceneRecord record)
        {
            string file = Path.Combine(ResourcesRoot, "Scenes", record.name + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError($"Scene '{record.name}' couldn't be loaded: it has no data file.");
                return;
            }
            var pending = new List<(object, JObject, GameObject)>();
            foreach (JObject spec in JArray.Parse(File.ReadAllText(file)).OfType<JObject>())
                CreateObject(spec, null, pending, null);
            Finish(pending, record.roots.ToList());
        }

        /// <summary>Builds a GameObject asset (a prefab) from a spec, outside every scene.</summary>
        internal static GameObject CreateAssetObject(JObject spec, string defaultName)
        {
            var pending = new List<(object, JObject, GameObject)>();
            GameObject go = Engine.CreateAsset(() => CreateObject(spec, null, pending, defaultName));
            Engine.CreateAsset(() =>
            {
                Finish(pending, new List<GameObject> { go });
                return go;
            });
            return go;
        }

        internal static ScriptableObject CreateScriptableObject(Type type, JObject values, string name)
        {
            if (values?["$type"] != null) type = FindType((string)values["$type"]) ?? type;
            var so = (ScriptableObject)Activator.CreateInstance(ConcreteType(type), true);
            so.name = name ?? "";
            var pending = new List<(object, JObject, GameObject)>();
            if (values != null) pending.Add((so, values, null));
            assetDepth++;
            try
            {
                Finish(pending, new List<GameObject>());
                FillPlaceholders(so, null);
            }
            finally
            {
                assetDepth--;
            }
            Engine.CallMessage(so, "Awake", null);
            Engine.CallMessage(so, "OnEnable", null);
            return so;
        }

        /// <summary>Builds an asset of another engine type (e.g. a sprite atlas) from its field values.</summary>
        internal static Object CreateAsset(Type type, JObject values, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            Finish(new List<(object, JObject, GameObject)> { (o, values, null) }, new List<GameObject>());
            return o;
        }

        private static void Finish(List<(object target, JObject values, GameObject owner)> pending, List<GameObject> roots)
        {
            for (int i = 0; i < pending.Count; i++)
                ApplyValues(pending[i].target, pending[i].values, pending[i].owner, pending);
            foreach (GameObject root in roots)
                foreach (Component c in AllComponents(root).ToList())
                    FillPlaceholders(c, c.gameObject);
        }

        private static IEnumerable<Component> AllComponents(GameObject go)
        {
            foreach (Component c in go.components.ToList()) yield return c;
            foreach (Transform child in go.transform.children.ToList())
                foreach (Component c in AllComponents(child.gameObject)) yield return c;
        }

        private static GameObject CreateObject(JObject spec, Transform parent, List<(object, JObject, GameObject)> pending, string defaultName)
        {
            string firstType = spec.Properties().Select(p => p.Name).FirstOrDefault(n => !SpecKeys.Contains(n));
            var go = new GameObject((string)spec["name"] ?? defaultName ?? firstType ?? "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (spec["tag"] != null) go.tag = (string)spec["tag"];
            foreach (JProperty p in spec.Properties().Where(p => !SpecKeys.Contains(p.Name)))
            {
                Type type = FindType(p.Name);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError($"Scene data: '{p.Name}' is not a component type.");
                    continue;
                }
                Component c = go.GetComponent(type) ?? Engine.AddComponentInternal(go, type);
                if (p.Value is JObject values) pending.Add((c, values, go));
            }
            if (spec["children"] is JArray children)
                foreach (JObject child in children.OfType<JObject>())
                    CreateObject(child, go.transform, pending, null);
            if (spec["active"] != null && !(bool)spec["active"]) go.SetActive(false);
            return go;
        }

        private static void ApplyValues(object target, JObject values, GameObject owner, List<(object, JObject, GameObject)> pending)
        {
            Type type = target.GetType();
            foreach (JProperty p in values.Properties().Where(p => p.Name != "$type"))
            {
                FieldInfo field = SerializedFields(type).FirstOrDefault(f => f.Name == p.Name);
                if (field != null)
                {
                    if (p.Value.Type == JTokenType.Null && IsUnityObject(field.FieldType)) noneFields.GetOrCreateValue(target).Add(field.Name);
                    field.SetValue(target, Convert(field.FieldType, p.Value, owner, p.Name, field.GetValue(target), pending));
                    continue;
                }
                // For a key that names no serialized field, the value goes through a writable
                // public property instead; Unity's deserialization of a script never sets
                // properties. A key matching neither is logged and skipped.
                PropertyInfo property = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(property.PropertyType, p.Value, owner, p.Name, null, pending));
                    continue;
                }
                Debug.LogError($"Scene data: {type.Name} has no serialized field '{p.Name}'.");
            }
        }

        private static object Convert(Type type, JToken token, GameObject owner, string fieldName, object existing, List<(object, JObject, GameObject)> pending)
        {
            if (token == null || token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (IsUnityObject(type)) return Reference(type, token, owner, fieldName, pending);
            Type element = ElementType(type);
            if (element != null && token is JArray array)
            {
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                int i = 0;
                foreach (JToken item in array) items.Add(Convert(element, item, owner, $"{fieldName}[{i++}]", null, pending));
                if (!type.IsArray) return items;
                Array result = Array.CreateInstance(element, items.Count);
                items.CopyTo(result, 0);
                return result;
            }
            if (IsSerializableClass(type) && token is JObject values)
            {
                object instance = existing ?? (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type));
                ApplyValues(instance, values, owner, pending);
                return instance;
            }
            return token.ToObject(type);
        }

        private static object Reference(Type type, JToken token, GameObject owner, string fieldName, List<(object, JObject, GameObject)> pending)
        {
            if (token is JValue value && value.Type == JTokenType.String)
            {
                string name = (string)value;
                if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                {
                    if (name == "GameObject") return As(type, NewChild(owner, fieldName, null, false));
                    if (name.Contains('/')) return As(type, FindPath(name, owner));
                    Type named = FindType(name);
                    if (named == null || !typeof(Component).IsAssignableFrom(named))
                    {
                        GameObject byName = FindLoadedObject(name);
                        if (byName) return As(type, byName);
                        Debug.LogError($"Scene data: '{name}' is not a component type ({fieldName}).");
                        return null;
                    }
                    Component found = IsEngineType(named) ? null : FindLoaded(named);
                    return As(type, found ? found : NewChild(owner, fieldName, named, false).GetComponent(named));
                }
                return Resources.Load(name, type) ?? Blank(type, name);
            }
            if (token is JObject spec)
            {
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    bool asset = spec["asset"] != null && (bool)spec["asset"];
                    if (type != typeof(GameObject))
                    {
                        Type componentType = spec["$type"] != null ? FindType((string)spec["$type"]) : ConcreteType(type);
                        // A key that names another component type (not a field) puts that component on the same object too.
                        bool otherComponent(JProperty p) => !SpecKeys.Contains(p.Name) && SerializedFields(componentType).All(f => f.Name != p.Name)
                            && FindType(p.Name) is Type t && typeof(Component).IsAssignableFrom(t);
                        var values = new JObject(spec.Properties().Where(p => !SpecKeys.Contains(p.Name) && !otherComponent(p)));
                        spec = new JObject(spec.Properties().Where(p => (SpecKeys.Contains(p.Name) && p.Name != "$type") || otherComponent(p)));
                        if (!typeof(Transform).IsAssignableFrom(componentType)) spec[componentType.FullName] = values;
                    }
                    GameObject go = asset || owner == null || owner.IsAsset
                        ? CreateAssetObject(spec, fieldName)
                        : CreateObject(spec, owner.transform, pending, fieldName);
                    if (owner != null && owner.IsAsset) go.transform.SetParent(owner.transform, false);
                    return As(type, go);
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type)) return CreateScriptableObject(type, spec, fieldName);
                Type objectType = spec["$type"] != null ? FindType((string)spec["$type"]) : ConcreteType(type);
                var o = (Object)Activator.CreateInstance(objectType, true);
                o.name = (string)spec["name"] ?? fieldName;
                ApplyValues(o, new JObject(spec.Properties().Where(p => p.Name != "name")), owner, pending);
                return o;
            }
            Debug.LogError($"Scene data: cannot read {fieldName} as {type.Name}.");
            return null;
        }

        private static object As(Type type, Object o)
        {
            if (o == null) return null;
            if (type == typeof(GameObject)) return o as GameObject ?? ((Component)o).gameObject;
            if (o is GameObject go) return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : ((Component)o).GetComponent(type);
        }

        private static Component FindLoaded(Type type)
        {
            IEnumerable<GameObject> roots = Engine.DontDestroyScene.roots.Concat(Engine.Scenes.Where(s => !s.unloaded).SelectMany(s => s.roots));
            foreach (GameObject root in roots.ToList())
            {
                if (!root) continue;
                Component c = AllComponents(root).FirstOrDefault(x => !x.destroyed && type.IsInstanceOfType(x));
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>An object of the loaded scenes (incl. the one loading, incl. inactive) by its name, in tree order.</summary>
        private static GameObject FindLoadedObject(string name)
        {
            IEnumerable<GameObject> roots = Engine.DontDestroyScene.roots.Concat(Engine.Scenes.Where(s => !s.unloaded).SelectMany(s => s.roots));
            foreach (GameObject root in roots.ToList())
            {
                if (!root) continue;
                GameObject found = AllObjects(root).FirstOrDefault(go => go.name == name);
                if (found) return found;
            }
            return null;
        }

        private static IEnumerable<GameObject> AllObjects(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject each in AllObjects(child.gameObject)) yield return each;
        }

        /// <summary>An object already built, named by its path from its root ("Root/Child/Grandchild"), as a scene file refers to it; inactive ones too.</summary>
        private static GameObject FindPath(string path, GameObject owner)
        {
            string[] parts = path.Trim('/').Split('/');
            Transform ownerRoot = owner?.transform;
            while (ownerRoot != null && ownerRoot.parent != null) ownerRoot = ownerRoot.parent;
            IEnumerable<GameObject> roots = new[] { ownerRoot?.gameObject }.Concat(Engine.DontDestroyScene.roots).Concat(Engine.Scenes.Where(s => !s.unloaded).SelectMany(s => s.roots));
            foreach (GameObject root in roots.ToList())
            {
                if (!root || root.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            Debug.LogError($"Scene data: no object at '{path}'.");
            return null;
        }

        private static GameObject NewChild(GameObject owner, string fieldName, Type componentType, bool asset)
        {
            GameObject go = asset || owner == null || owner.IsAsset
                ? Engine.CreateAsset(() => new GameObject(fieldName))
                : new GameObject(fieldName);
            if (owner != null && !(asset && !owner.IsAsset)) go.transform.SetParent(owner.transform, false);
            if (componentType != null && !typeof(Transform).IsAssignableFrom(componentType)) Engine.AddComponentInternal(go, componentType);
            return go;
        }

        private static Object Blank(Type type, string name)
        {
            try
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                    return assetDepth < MaxAssetDepth ? CreateScriptableObject(type, null, name) : null;
                var o = (Object)Activator.CreateInstance(ConcreteType(type), true);
                o.name = name;
                return o;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Placeholders

        /// <summary>Gives every serialized reference of a project type that is still empty a blank placeholder.</summary>
        internal static void FillPlaceholders(object target, GameObject owner)
        {
            if (target is Object o && IsEngineType(o.GetType())) return;
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (IsEngineType(field.DeclaringType)) continue;
                object value = field.GetValue(target);
                Type type = field.FieldType;
                if (IsUnityObject(type))
                {
                    bool none = noneFields.TryGetValue(target, out HashSet<string> names) && names.Contains(field.Name);
                    // Here an empty reference field gets a placeholder, where Unity would leave it
                    // null. A field given as null in the data keeps null, and so do fields
                    // declared by engine types and all fields of engine objects.
                    if (ReferenceEquals(value, null) && !none) field.SetValue(target, Placeholder(type, owner, field.Name));
                }
                else if (type == typeof(string))
                {
                    if (value == null) field.SetValue(target, "");
                }
                else if (ElementType(type) != null)
                {
                    if (value == null) field.SetValue(target, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                    else if (IsSerializableClass(ElementType(type)))
                        foreach (object item in (IEnumerable)value)
                            if (item != null) FillPlaceholders(item, owner);
                }
                else if (IsSerializableClass(type))
                {
                    value ??= type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(type, true)
                        : RuntimeHelpers.GetUninitializedObject(type);
                    FillPlaceholders(value, owner);
                    field.SetValue(target, value);
                }
            }
        }

        private static object Placeholder(Type type, GameObject owner, string fieldName)
        {
            // A field whose name contains "prefab" in any case, e.g. enemyPrefab, gets its
            // placeholder built as an asset outside the scene. That asset is not parented to a
            // scene owner, whereas Unity would leave the field null.
            bool prefab = fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (type == typeof(GameObject)) return NewChild(owner, fieldName, null, prefab);
            if (typeof(Transform).IsAssignableFrom(type)) return NewChild(owner, fieldName, null, prefab).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type concrete = ConcreteType(type);
                if (IsEngineType(concrete) && !prefab && owner != null && owner.GetComponent(type) is Component own) return own;
                if (!IsEngineType(concrete) && !prefab)
                {
                    // A project component with no value takes the first matching live component
                    // already loaded, from the DontDestroyScene roots or any loaded scene. Two
                    // such fields can therefore share one object, where Unity would leave both
                    // null.
                    Component found = FindLoaded(type);
                    if (found) return found;
                }
                GameObject go = NewChild(owner, fieldName, concrete, prefab);
                Component c = go.GetComponent(concrete);
                foreach (Component each in AllComponents(go).ToList()) FillPlaceholders(each, each.gameObject);
                return c;
            }
            return Blank(type, fieldName);
        }

        #endregion

        #region Cloning

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = CloneObjects(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            return clone;
        }

        private static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
                map[c] = Engine.AddComponentInternal(go, c.GetType());
            foreach (Transform child in source.transform.Children)
                CloneObjects(child.gameObject, map).transform.SetParent(go.transform, false);
            if (!source.activeSelf) go.SetActive(false);
            return go;
        }

        internal static ScriptableObject CloneAsset(ScriptableObject source)
        {
            var clone = (ScriptableObject)Activator.CreateInstance(source.GetType(), true);
            CopyFields(source, clone, new Dictionary<Object, Object> { [source] = clone });
            clone.name = source.name + "(Clone)";
            Engine.CallMessage(clone, "Awake", null);
            Engine.CallMessage(clone, "OnEnable", null);
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    if (engine)
                    {
                        if (EngineStateFields.Contains(f.Name)) continue;
                        if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !IsUnityObject(f.FieldType) && !IsSerializableClass(f.FieldType) && !f.FieldType.IsArray) continue;
                    }
                    else if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializableType(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType || !IsSerializableClass(type)) return value;
            object instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, map);
            return instance;
        }

        #endregion
    }
}
