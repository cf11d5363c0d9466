/*
 * Turns text command lines into engine actions and prints the results to the writer given to the
 * constructor. Start resets the loop, hooks the scene builder in once, loads MainMenu and runs a
 * frame. Execute drops blank and # lines and hands the words to Run, which dispatches on the first
 * word. Most commands reach the game through reflection: FindType finds a type by name, Target and
 * Component pick a static type or a component, GetPath and SetPath walk dotted member paths
 * through Member, and Convert turns argument text into parameter types. Find locates objects by
 * slash paths from the active scene's roots, and Show formats values in the invariant culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scenes, runs the frames and passes the player's input and the
/// physics events in, one command a line. It holds no game rules.
/// </summary>
public class Host
{
    /// <summary>
    /// Guards the sceneLoaded subscription and the scenesInBuild list. A second Start would
    /// otherwise add Scenes.Build again, which would build every scene twice per load, and would
    /// also list the scene names twice.
    /// </summary>
    static bool subscribed;
    readonly TextWriter output;

    public Host(TextWriter output) { this.output = output; }

    /// <summary>A fresh start: no objects, no saved prefs, the main menu loaded and one frame run.</summary>
    public static void Start()
    {
        EngineLoop.Reset();
        if (!subscribed)
        {
            SceneManager.sceneLoaded += Scenes.Build;
            SceneManager.scenesInBuild.AddRange(Scenes.Names);
        }
        subscribed = true;
        // A frame follows the load here and in the load command, so the first command already sees
        // the scene after one frame.
        SceneManager.LoadScene("MainMenu");
        EngineLoop.Frame();
    }

    /// <summary>Runs one command line; a mistake prints an error and the host goes on.</summary>
    public void Execute(string line)
    {
        // RemoveEmptyEntries collapses repeated spaces, so "frames   3" gives ["frames", "3"].
        // Trimming first means an indented "# note" is still skipped.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            Run(words);
        }
        catch (Exception e)
        {
            // Methods run through reflection (Invoke, GetValue, SetValue) wrap their own
            // exceptions in TargetInvocationException, so the inner one is printed instead. A
            // missing word, such as "load" with no scene name, raises IndexOutOfRangeException in
            // Run and ends up here as an error line as well.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            output.WriteLine("error: " + e.Message);
        }
    }

    void Run(string[] w)
    {
        switch (w[0])
        {
            case "load": SceneManager.LoadScene(w[1]); EngineLoop.Frame(); break;
            // Zero or a negative count runs no frames. A non-number throws FormatException, which
            // is reported by Execute.
            case "frames": for (int i = int.Parse(w[1]); i > 0; i--) EngineLoop.Frame(); break;
            case "call": Call(w[1], w[2], w.Skip(3).ToArray(), false); break;
            // The remaining words are joined back together, so a context menu label that contains
            // spaces can match. No arguments are passed.
            case "context": Call(w[1], string.Join(" ", w.Skip(2)), new string[0], true); break;
            // Convert with a null type keeps the value as raw text. The text is converted to the
            // member's own type only when Member reaches the last segment of the dotted path.
            case "set": SetPath(Target(w[1], w[2]), w[2].Split('.'), Convert(string.Join(" ", w.Skip(3)), null, w[2])); break;
            case "get": output.WriteLine(Show(GetPath(Target(w[1], w[2]), w[2].Split('.')))); break;
            case "click": Click(Find(w[1])); break;
            case "show": ShowTree(Find(w[1]).transform, ""); break;
            // The key name is parsed without regard to case. Any word other than "down" releases
            // the key.
            case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[2] == "down"); break;
            case "axis": Input.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
            // Only enter, stay and exit pass the guard; any other phase falls to the default case
            // and is reported as an unknown command. For example, "stay" builds "OnTriggerStay".
            // The collider passed is the one on the second object.
            case "trigger" when new[] { "enter", "stay", "exit" }.Contains(w[1]): Contact(Find(w[2]), Find(w[3]), "OnTrigger" + char.ToUpper(w[1][0]) + w[1].Substring(1), Find(w[3]).GetComponent<Collider>()); break;
            case "trigger2d": Contact(Find(w[1]), Find(w[2]), "OnTriggerEnter2D", Find(w[2]).GetComponent<Collider2D>()); break;
            case "collide": Contact(Find(w[1]), Find(w[2]), "OnCollisionEnter", new Collision(Find(w[2]).GetComponent<Collider>())); break;
            // The numbers after the phase are read in the invariant culture. Drag uses them only
            // when there are exactly two.
            case "drag": Drag(Find(w[1]), w[2], w.Skip(3).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray()); break;
            case "pref": Pref(w); break;
            default: throw new ArgumentException("unknown command " + string.Join(" ", w.Take(2)));
        }
    }

    /// <summary>A physics event: as in the engine, only between objects that are both active.</summary>
    static void Contact(GameObject target, GameObject other, string message, object value)
    {
        // If either object is inactive, nothing is sent and no error is shown.
        if (target.activeInHierarchy && other.activeInHierarchy) target.SendMessage(message, value);
    }

    /// <summary>An object by its path of names from a root, e.g. Canvas/GaragePanel/BuyButton.</summary>
    public static GameObject Find(string path)
    {
        // The path is split at the first slash only, into a root name and a descendant path. For
        // "Canvas/GaragePanel/BuyButton", each root named Canvas is tried in turn with
        // Transform.Find("GaragePanel/BuyButton"), and the first hit wins.
        var names = path.Split(new[] { '/' }, 2);
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Where(o => o.name == names[0]))
        {
            var found = names.Length == 1 ? root.transform : root.transform.Find(names[1]);
            if (found != null) return found.gameObject;
        }
        throw new ArgumentException("no object " + path);
    }

    static Type FindType(string name)
    {
        // Two assemblies are searched: the game's (the one holding DataManager) and the engine's.
        // A match on either the short name or the full name counts, and the first match in
        // assembly order is used.
        var assemblies = new[] { typeof(DataManager).Assembly, typeof(GameObject).Assembly };
        return assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name)
            ?? throw new ArgumentException("no type " + name);
    }

    /// <summary>TYPE or TYPE@PATH: the component, or null for a static member.</summary>
    object Target(string spec, string member)
    {
        var parts = spec.Split('@');
        var type = FindType(parts[0]);
        // If the first segment of the path names a static member, the Type itself is returned and
        // the @PATH part is ignored. Member then binds statically.
        var first = type.GetMember(member.Split('.')[0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault();
        if (first != null) return type;
        return Component(type, parts);
    }

    static Component Component(Type type, string[] parts)
    {
        // Without @PATH, the component comes from whichever object FindObjectsOfType lists first.
        // GetComponent gives null when the object lacks the type, which leads to the error below.
        var component = parts.Length > 1 ? Find(parts[1]).GetComponent(type) : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() as Component;
        return component ?? throw new ArgumentException("no " + type.Name + (parts.Length > 1 ? " on " + parts[1] : ""));
    }

    void Call(string spec, string methodName, string[] args, bool contextMenu)
    {
        var parts = spec.Split('@');
        var component = Component(FindType(parts[0]), parts);
        // Non-public methods are searched only for context, so private methods marked ContextMenu
        // can be found.
        var flags = BindingFlags.Instance | BindingFlags.Public | (contextMenu ? BindingFlags.NonPublic : 0);
        // For context, a method matches by its ContextMenu label or by its own name if it carries
        // the attribute. In both cases the parameter count must equal the number of arguments, so
        // among overloads the first one with that count is chosen.
        var method = component.GetType().GetMethods(flags).FirstOrDefault(m => (contextMenu
            ? m.GetCustomAttribute<ContextMenu>()?.menuItem == methodName || m.GetCustomAttribute<ContextMenu>() != null && m.Name == methodName
            : m.Name == methodName) && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no method " + methodName + " with " + args.Length + " arguments on " + parts[0]);
        // Each argument text is converted to its parameter's type. The parameter name appears in
        // any conversion error.
        var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType, p.Name)).ToArray();
        var result = method.Invoke(component, values);
        if (method.ReturnType != typeof(void)) output.WriteLine(Show(result));
    }

    static object Convert(string text, Type type, string what)
    {
        if (type == null) return text;
        if (type == typeof(string)) return text;
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(GameObject)) return Find(text);
        // If the object has no such component, the argument is null rather than an error.
        if (typeof(Component).IsAssignableFrom(type)) return Find(text).GetComponent(type);
        if (type == typeof(Vector3))
        {
            // Vectors are written as "1,2.5,0" with no spaces, because the command line is split
            // on spaces. Fewer than three numbers throws IndexOutOfRangeException.
            var v = text.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        try
        {
            // Only FormatException is reworded here. Other failures, such as InvalidCastException,
            // reach Execute with their own message.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            throw new ArgumentException("'" + text + "' is not a " + type.Name + " for " + what);
        }
    }

    static object GetPath(object target, string[] path)
    {
        // A null value partway along the path makes the next step throw a NullReferenceException
        // from GetType.
        foreach (var name in path) target = Member(target, name, null, false);
        return target;
    }

    /// <summary>Sets the last member of the path, writing copied structs back along the way.</summary>
    static object SetPath(object target, string[] path, object text)
    {
        // The recursion reads down to the parent of the last segment and writes there. On the way
        // back up, a struct copy is stored into its parent. For "transform.position.x", x is set
        // on a boxed copy of position, and that copy is then assigned back through the position
        // property. The transform itself is a reference, so it is not written back.
        if (path.Length == 1) return Member(target, path[0], text, true);
        var child = SetPath(Member(target, path[0], null, false), path.Skip(1).ToArray(), text);
        if (child != null && child.GetType().IsValueType) Member(target, path[0], child, true);
        return target;
    }

    /// <summary>A field, a property or a list index; reads it, or writes value when write is set.</summary>
    static object Member(object target, string name, object value, bool write)
    {
        // A numeric segment indexes a list. When writing, text is converted to the runtime type of
        // the current element, or to string if the slot is null. An index out of range throws.
        if (target is IList list && int.TryParse(name, out int index))
        {
            if (write) list[index] = value is string s ? Convert(s, list[index]?.GetType() ?? typeof(string), name) : value;
            return write ? target : list[index];
        }
        var type = target as Type ?? target.GetType();
        var instance = target is Type ? null : target;
        // When target is a Type (from Target), static members are searched; otherwise instance
        // members are. Non-public members are always included.
        var flags = BindingFlags.Public | BindingFlags.NonPublic | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
        // Properties are looked up only if no field has that name. GetField does not return
        // private fields declared on a base class.
        var field = type.GetField(name, flags);
        var property = field == null ? type.GetProperty(name, flags) : null;
        if (field == null && property == null) throw new ArgumentException("no member " + name + " on " + type.Name);
        var memberType = field?.FieldType ?? property.PropertyType;
        if (!write) return field != null ? field.GetValue(instance) : property.GetValue(instance);
        // Text is converted to the member's type. Objects being written back, such as struct
        // copies from SetPath, are set as they are.
        var converted = value is string text ? Convert(text, memberType, name) : value;
        if (field != null) field.SetValue(instance, converted); else property.SetValue(instance, converted);
        return target;
    }

    static string Show(object value)
    {
        if (value is string || value == null) return value as string ?? "null";
        // Numbers go through the invariant culture, so 0.5f prints "0.5" whatever the machine's
        // locale.
        if (value is IFormattable formattable) return formattable.ToString(null, CultureInfo.InvariantCulture);
        if (value.GetType().IsValueType || value is UnityEngine.Object || value is Type) return value.ToString();
        // A list that holds any engine object is printed item by item with Show, inside brackets.
        // Everything else falls through to JsonUtility.ToJson.
        if (value is IList list && list.Cast<object>().Any(item => item is UnityEngine.Object)) return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
        return JsonUtility.ToJson(value);
    }

    void Click(GameObject target)
    {
        var button = target.GetComponent<Button>() ?? throw new ArgumentException(target.name + " is not a button");
        // A locked or hidden button is reported as an error rather than ignored. If it passes, its
        // listeners are invoked directly.
        if (!button.interactable || !target.activeInHierarchy) throw new ArgumentException(target.name + " is not clickable now");
        button.onClick.Invoke();
    }

    void ShowTree(Transform t, string indent)
    {
        var go = t.gameObject;
        // Only components on this object itself are kept. Describe returns null for types it does
        // not show, and those are dropped.
        var parts = go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go).Select(Describe).Where(d => d != null);
        // Each output line is the indent, the name, "(inactive)" when the object's own active flag
        // is off, then each description after two spaces, e.g. "  BuyButton  image  button".
        output.WriteLine(indent + go.name + (go.activeSelf ? "" : " (inactive)") + string.Concat(parts.Select(p => "  " + p)));
        for (int i = 0; i < t.childCount; i++) ShowTree(t.GetChild(i), indent + "  ");
    }

    static string Describe(Component c)
    {
        switch (c)
        {
            case Text text: return "text=\"" + text.text + "\"";
            case InputField field: return "input=\"" + field.text + "\"" + (field.interactable ? "" : " locked");
            case Slider slider: return "slider=" + Show(slider.value) + " of " + Show(slider.minValue) + ".." + Show(slider.maxValue);
            // Fill and alpha are added only when they are below 1.
            case Image image: return "image" + (image.enabled ? "" : " off") + (image.fillAmount < 1 ? " fill=" + Show(image.fillAmount) : "") + (image.color.a < 1 ? " alpha=" + Show(image.color.a) : "");
            case Button button: return button.interactable ? "button" : "button locked";
            case TextMesh mesh: return "plate=\"" + mesh.text + "\"";
            case Animator animator: return animator.enabled ? "animating" : null;
            case CanvasGroup group: return "alpha=" + Show(group.alpha);
            default: return null;
        }
    }

    void Drag(GameObject target, string phase, float[] delta)
    {
        var data = new PointerEventData { pointerEnter = target, delta = delta.Length == 2 ? new Vector2(delta[0], delta[1]) : new Vector2() };
        // Only handlers on the object itself receive the event, not those on its children. A phase
        // other than begin, move or end does nothing.
        foreach (var component in target.GetComponentsInChildren<Component>().Where(c => c.gameObject == target))
        {
            if (phase == "begin" && component is IBeginDragHandler begin) begin.OnBeginDrag(data);
            if (phase == "move" && component is IDragHandler drag) drag.OnDrag(data);
            if (phase == "end" && component is IEndDragHandler end) end.OnEndDrag(data);
        }
    }

    void Pref(string[] w)
    {
        switch (w[1])
        {
            case "int": PlayerPrefs.SetInt(w[2], int.Parse(w[3])); break;
            case "float": PlayerPrefs.SetFloat(w[2], float.Parse(w[3], CultureInfo.InvariantCulture)); break;
            case "string": PlayerPrefs.SetString(w[2], string.Join(" ", w.Skip(3))); break;
            // All three typed values are printed, because the key may have been set as any of the
            // three types. A missing key reads as 0, 0 and "".
            case "get": output.WriteLine(w[2] + ": int " + PlayerPrefs.GetInt(w[2]) + ", float " + Show(PlayerPrefs.GetFloat(w[2])) + ", string \"" + PlayerPrefs.GetString(w[2]) + "\""); break;
            default: throw new ArgumentException("pref int|float|string KEY VALUE, or pref get KEY");
        }
    }
}
