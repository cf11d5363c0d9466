// Stand-in for the Unity engine's services: Time, Input, PlayerPrefs (in memory), Debug (to standard
// output), LayerMask, Resources, JsonUtility and the Inspector attributes (Unity is not on these machines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = EngineLoop.FrameTime;
        public static float time;
    }

    public enum KeyCode { None, Space, G }

    /// <summary>The host sets the keys and axes; a key pressed counts as down for one frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        /// <summary>
        /// An axis the host never set reads as 0 here, unlike Unity, which throws when an axis is
        /// not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        public static void SetAxis(string axisName, float value) { axes[axisName] = Mathf.Clamp(value, -1f, 1f); }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) pressed.Add(key);
            if (!down) held.Remove(key);
        }

        internal static void EndFrame() { pressed.Clear(); }
        internal static void Clear() { axes.Clear(); held.Clear(); pressed.Clear(); }
    }

    /// <summary>Kept in memory; a missing key gives 0, 0f or "".</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>A layer name gets its number on first use; user layers start at 8.</summary>
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is given a new layer here, unlike Unity, which returns -1. With only
            // Default known, the first new name gets 7 + 1 = 8 and the next gets 9.
            if (!layers.TryGetValue(layerName, out var layer)) layers[layerName] = layer = 7 + layers.Count;
            return layer;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Loads a text asset from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
        }
    }

    /// <summary>Public fields to and from JSON; a [NonSerialized] field is left out, as in the engine.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Unlike Unity's JsonUtility, this also writes public properties, writes enums as names
        /// rather than numbers, and leaves out private fields marked [SerializeField].
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SkipNonSerialized } },
        };

        static void SkipNonSerialized(JsonTypeInfo typeInfo)
        {
            foreach (var property in typeInfo.Properties)
            {
                if (property.AttributeProvider is System.Reflection.FieldInfo field && field.IsNotSerialized) property.ShouldSerialize = (obj, value) => false;
            }
        }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }

    /// <summary>
    /// AddComponent here ignores this attribute, unlike Unity, which adds the required component
    /// along with the one asked for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
