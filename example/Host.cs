// The engine's part at run time: runs frames and passes the user's commands on to the game, as
// the engine's input and event system do.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    static readonly Assembly[] Assemblies = { typeof(GameManager).Assembly, typeof(GameObject).Assembly };

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
    }

    public static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>()?.text;

    /// <summary>Shown: active, and every canvas group on the way up is visible.</summary>
    public static bool Shown(string name)
    {
        var g = GameObject.Find(name);
        if (g == null) return false;
        for (var t = g.transform; t != null; t = t.parent)
        {
            var cg = t.GetComponent<CanvasGroup>();
            if (cg && cg.alpha <= 0f) return false;
        }
        return true;
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Do(string line)
    {
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return string.Empty;
        switch (a[0])
        {
            case "frames": Frames(int.Parse(a[1])); return string.Empty;
            case "key": Input.SetKey(Enum.Parse<KeyCode>(a[1]), a[2] == "down"); return string.Empty;
            case "text": return a[1] + ": " + (Text(a[1]) ?? "(no text)");
            case "shown": return a[1] + ": " + (Shown(a[1]) ? "shown" : "hidden");
            case "click": return Click(a[1], a.Length > 2 ? int.Parse(a[2]) : -1);
            case "on": return Call(Need(a[1]), a[2], a.Skip(3).ToArray());
            case "touch": return Touch(a[1], a[2], a.Length > 4 ? new Vector2(Num(a[3]), Num(a[4])) : (Vector2)Input.mousePosition);
            case "place": Need(a[1]).transform.position = Need(a[2]).transform.position; return string.Empty;
            case "where": var name = string.Join(' ', a.Skip(1)); return name + ": " + Need(name).transform.position;
            case "joysticks": Scenes.Joysticks(); Frames(1); return string.Empty;
            case "quit": Application.Quit(); return string.Empty;
            default: return a[0].Contains('.') ? Call(null, a[0], a.Skip(1).ToArray()) : "unknown command: " + a[0];
        }
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Need(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    static Type TypeOf(string name) => Assemblies.SelectMany(x => x.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
        ?? throw new ArgumentException("no component " + name);

    static string Call(GameObject target, string call, string[] args)
    {
        var parts = call.Split('.');
        Type type = TypeOf(parts[0]);
        object c = target != null ? target.GetComponent(type) : typeof(UnityEngine.Object).GetMethod("FindObjectsOfType").MakeGenericMethod(type).Invoke(null, null) is Array all && all.Length > 0 ? all.GetValue(0) : null;
        if (c == null) return "no active " + parts[0];
        var m = type.GetMethods().FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no method " + call);
        var values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = m.Invoke(c, values);
        return result == null ? string.Empty : call + ": " + result;
    }

    static string Click(string name, int child)
    {
        var g = Need(name);
        if (child >= 0) g = g.transform.GetChild(child).gameObject;
        var b = g.GetComponent<Button>();
        if (b == null) return name + " has no button";
        if (!b.interactable) return g.name + " is off";
        b.onClick.Invoke();
        return string.Empty;
    }

    static string Touch(string name, string phase, Vector2 at)
    {
        var g = Need(name);
        Input.mousePosition = at;
        var e = new PointerEventData { position = at };
        foreach (var c in g.GetComponents<Component>())
        {
            if (phase == "down" && c is IPointerDownHandler d) d.OnPointerDown(e);
            if (phase == "drag" && c is IDragHandler h) h.OnDrag(e);
            if (phase == "up" && c is IPointerUpHandler u) u.OnPointerUp(e);
        }
        return string.Empty;
    }
}
