// The host's commands: tree (the active objects and their labels' texts), send <object> <Method> [arg], type <object> <text...>, click <object> (OnClick to the collider at or above it, as NGUI's touch sends it), touch, wait <seconds>, quit.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

static class Commands
{
    /// Runs one command line; false ends the host.
    public static bool Run(string line)
    {
        // A null separator array splits on whitespace, into at most four parts, so a send argument
        // keeps its inner spaces; "send Btn OnPress a b" passes "a b".
        var parts = line.Trim().Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and keeps the host running.
        if (parts.Length == 0) return true;
        // Any exception a command throws, such as a bad number for wait, is logged by the catch
        // below, and the host carries on.
        try
        {
            // The part counts in the when guards send a command with too few words to default,
            // which prints the usage.
            switch (parts[0])
            {
                case "quit": return false;
                case "tree": Console.Write(Tree()); Console.WriteLine("[host] end of tree"); break;
                case "wait" when parts.Length == 2: Program.Wait(Program.ParseSeconds(parts[1])); Console.WriteLine($"[host] waited {parts[1]}s"); break;
                case "send" when parts.Length >= 3: Send(parts[1], parts[2], parts.Length > 3 ? parts[3] : null); break;
                // The text is cut again from the raw line, so it keeps every space after the
                // object name; "type Name  a  b" types "a  b".
                case "type" when parts.Length >= 2: Type(parts[1], Regex.Match(line, @"^\s*type\s+\S+\s*(.*)$").Groups[1].Value); break;
                case "click" when parts.Length >= 2: Click(parts[1]); break;
                // Touches the middle of the screen.
                case "touch": Engine.Touch(new Vector2(Screen.width / 2f, Screen.height / 2f)); Console.WriteLine("[host] touched"); break;
                default: Console.WriteLine("[host] commands: tree | send <object> <Method> [arg] | type <object> <text...> | click <object> | touch | wait <seconds> | quit"); break;
            }
        }
        catch (Exception e) { Debug.LogException(e); }
        return true;
    }

    static void Send(string target, string method, string arg)
    {
        var go = GameObject.Find(target);
        if (go == null) { Console.WriteLine($"[host] no active object '{target}'"); return; }
        Console.WriteLine($"[host] send {method} to {Path(go.transform)}");
        // RequireReceiver makes Unity log an error when no component on the object has the method;
        // arg is null when the line gives none.
        go.SendMessage(method, arg, SendMessageOptions.RequireReceiver);
    }

    static void Click(string target)
    {
        var go = GameObject.Find(target);
        // Climbs from the named object itself towards the root until a transform has an enabled
        // Collider; a missing object or no such ancestor ends at the message below.
        var t = go == null ? null : go.transform;
        while (t != null && !t.GetComponents<Component>().Any(c => c is Collider col && col.enabled)) t = t.parent;
        if (t == null) { Console.WriteLine($"[host] nothing to click at '{target}'"); return; }
        Console.WriteLine($"[host] click {Path(t)}");
        // DontRequireReceiver keeps it silent when nothing on that object handles OnClick.
        t.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    // The player's typing: the text goes into the UIInput on that object, or into its uGUI InputField, whose editing then ends.
    static void Type(string target, string text)
    {
        var go = GameObject.Find(target);
        if (go == null) { Console.WriteLine($"[host] no active object '{target}'"); return; }
        // Only the first of each component is used, and a UIInput is preferred over an InputField
        // when both are present.
        var input = go.GetComponents<UIInput>().FirstOrDefault();
        var field = go.GetComponents<InputField>().FirstOrDefault();
        if (input == null && field == null) { Console.WriteLine($"[host] no UIInput or InputField on {Path(go.transform)}"); return; }
        if (input != null) input.value = text;
        else
        {
            field.text = text;
            // Invoking onEndEdit after setting the text lets its listeners react as they would
            // when the player finishes editing.
            field.onEndEdit.Invoke(text);
        }
        Console.WriteLine($"[host] typed into {Path(go.transform)}");
    }

    /// <summary>
    /// Joins names from the root down with slashes, e.g. "UI Root/Camera".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    public static string Tree()
    {
        var sb = new StringBuilder();
        foreach (var root in Engine.RootObjects) Write(sb, root.transform, 0);
        return sb.ToString();
    }

    /// <summary>
    /// Walks up the base types, so subclasses count too; UILabel is matched by name, Text by type.
    /// </summary>
    static bool IsLabel(Type t) => t != null && (t.Name == "UILabel" || t == typeof(Text) || IsLabel(t.BaseType));

    static void Write(StringBuilder sb, Transform t, int depth)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!t.gameObject.activeSelf) return;
        // Indents two spaces per level of depth.
        sb.Append(' ', depth * 2).Append(t.name);
        var names = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToList();
        if (names.Count > 0) sb.Append(" [").Append(string.Join(", ", names)).Append(']');
        // A label's text is read by reflection from a property named text and printed in quotes.
        foreach (var c in t.GetComponents<Component>())
            if (IsLabel(c.GetType())) sb.Append(" \"").Append(c.GetType().GetProperty("text")?.GetValue(c)).Append('"');
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) Write(sb, t.GetChild(i), depth + 1);
    }
}
