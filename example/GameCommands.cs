/*
 * Reads one text command per call and acts on the live scene. Run splits the line on spaces, picks
 * a handler by the first word, and turns any exception into a printed error. Every name lookup
 * goes through ActiveObjects, a lazy depth-first walk that joins names into slash paths from each
 * root and drops any object whose own active flag is off, along with its whole subtree. Find,
 * Click and Show work on that walk. Call searches components on all objects, active or not, and
 * uses reflection to parse and pass its arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start's commands: wait S, click NAME, call Type.Method ARG..., show [NAME].
/// </summary>
public static class GameCommands
{
    public static void Run(string line)
    {
        // Repeated spaces give no empty words, so "click  Name" still has two words; a blank line
        // leaves none and returns.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes "0.5" parse the same on every locale; a missing
                    // number gives an index error that the catch prints.
                    PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "call":
                    // Every word after the target is passed on, and Call decides how the words map
                    // to parameters.
                    Call(words[1], words.Skip(2).ToArray());
                    break;
                case "show":
                    // With no name, Show prints the whole scene.
                    Show(words.Length > 1 ? words[1] : null);
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection's Invoke wraps a called method's exception, so the inner exception's
            // message is printed when there is one.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// The active objects with their paths, depth first in scene order.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, GameObject>> ActiveObjects()
    {
        // The result is lazy, so each enumeration walks the scene again.
        return PlayerLoop.Roots().SelectMany(root => Walk(root, root.name));
    }

    /// <summary>
    /// The first active object whose name, or the end of whose path, is the given name.
    /// </summary>
    public static GameObject Find(string name)
    {
        // A name may hold several path segments: "Top/LevelText" matches
        // "Canvas/GameMap/Top/LevelText" but not a LevelText under a level icon. With duplicate
        // names the first in walk order wins, and hidden objects never match.
        GameObject found = ActiveObjects().Where(item => item.Key == name || item.Key.EndsWith("/" + name)).Select(item => item.Value).FirstOrDefault();
        if (found == null)
        {
            throw new ArgumentException("no active object " + name);
        }
        return found;
    }

    private static IEnumerable<KeyValuePair<string, GameObject>> Walk(GameObject gameObject, string path)
    {
        // Only the object's own flag is checked, but returning here also skips every descendant,
        // so an active child under a hidden parent is not listed.
        if (!gameObject.activeSelf)
        {
            yield break;
        }
        yield return new KeyValuePair<string, GameObject>(path, gameObject);
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject child = gameObject.transform.GetChild(i).gameObject;
            // Children follow their index order, so output and matches follow the order in which
            // objects were parented.
            foreach (KeyValuePair<string, GameObject> item in Walk(child, path + "/" + child.name))
            {
                yield return item;
            }
        }
    }

    private static void Click(string name)
    {
        // The Button must sit on the found object itself, not on a child.
        Button button = Find(name).GetComponent<Button>();
        if (button == null)
        {
            throw new ArgumentException(name + " has no button");
        }
        button.onClick.Invoke();
    }

    /// <summary>
    /// Calls a public method of the scene's first component of that type, reading each argument as
    /// its parameter's type; a last text parameter takes the rest of the line.
    /// </summary>
    private static void Call(string target, string[] args)
    {
        // A target with no dot makes IndexOf return -1 and Substring throw, which Run prints.
        string typeName = target.Substring(0, target.IndexOf('.'));
        string methodName = target.Substring(target.IndexOf('.') + 1);
        // Passing true includes inactive objects, so components on closed popups can be called.
        // The first match in root order is used, matched by the short type name without namespace.
        Component component = PlayerLoop.Roots().SelectMany(root => root.GetComponentsInChildren<Component>(true)).FirstOrDefault(c => c.GetType().Name == typeName);
        if (component == null)
        {
            throw new ArgumentException("no component " + typeName);
        }
        // A method fits when all its required parameters are supplied and either there are no more
        // words than parameters or the last parameter is a string that can take the extras. The
        // first fit that GetMethods returns is chosen.
        MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && (args.Length <= m.GetParameters().Length || m.GetParameters().Last().ParameterType == typeof(string)));
        if (method == null)
        {
            throw new ArgumentException("no method " + target + " for " + args.Length + " arguments");
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            bool isLast = i == parameters.Length - 1;
            // Example: for Foo(int n, string s) and the words "2 hello world", n gets "2" and s
            // gets "hello world". A last string with no words left gets an empty string, not its
            // default.
            string text = isLast && parameters[i].ParameterType == typeof(string) ? string.Join(" ", args.Skip(i)) : i < args.Length ? args[i] : null;
            // Text is null only for parameters past the words, and the match above ensures those
            // are optional, so their DefaultValue is used.
            values[i] = text == null ? parameters[i].DefaultValue : Parse(text, parameters[i].ParameterType);
        }
        object result = method.Invoke(component, values);
        if (method.ReturnType != typeof(void))
        {
            // The result is printed through string concatenation, so a null result shows as
            // nothing after the arrow.
            Console.WriteLine(target + " => " + result);
        }
    }

    private static object Parse(string text, Type type)
    {
        if (type.IsEnum)
        {
            // Enum.Parse takes member names case-sensitively, and also accepts numeric strings.
            return Enum.Parse(type, text);
        }
        if (type == typeof(Vector2))
        {
            string[] xy = text.Split(',');
            // Example: "1.5,-2" gives (1.5, -2). Words are split on spaces, so no space may follow
            // the comma.
            return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }
        if (type == typeof(List<string>))
        {
            // Example: "a,b,c" gives three strings; empty parts stay, so "a,,b" has an empty
            // middle item.
            return text.Split(',').ToList();
        }
        // This covers IConvertible types such as int, float, bool and string; other types throw,
        // and Run prints the error.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints each active object under the named one (or the whole scene): its path, its text, its
    /// image's sprite and fill, its position, scale and z rotation where they are not the default, a
    /// scroll rect's normalized position and a slider's value.
    /// </summary>
    private static void Show(string name)
    {
        IEnumerable<KeyValuePair<string, GameObject>> items = ActiveObjects();
        if (name != null)
        {
            GameObject top = Find(name);
            // The path is read back from the walk by reference, since Find returns only the
            // object.
            string topPath = items.First(item => item.Value == top).Key;
            // The added slash keeps a sibling such as "Panel2" out when the top is "Panel", while
            // the top itself is still listed first.
            items = items.Where(item => item.Key == topPath || item.Key.StartsWith(topPath + "/"));
        }
        foreach (KeyValuePair<string, GameObject> item in items)
        {
            string line = item.Key;
            Text text = item.Value.GetComponent<Text>();
            if (text != null)
            {
                // Newlines are escaped so each object stays on one output line.
                line += " text=\"" + text.text.Replace(Environment.NewLine, "\\n") + "\"";
            }
            Image image = item.Value.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                line += " sprite=" + image.sprite.name;
            }
            // The fill shows only when it differs from the full 1, even on an image without a
            // sprite.
            if (image != null && image.fillAmount != 1)
            {
                line += " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
            }
            RectTransform rectTransform = (RectTransform)item.Value.transform;
            if (rectTransform.anchoredPosition.x != 0 || rectTransform.anchoredPosition.y != 0)
            {
                line += " position=" + rectTransform.anchoredPosition;
            }
            if (rectTransform.localScale.x != 1 || rectTransform.localScale.y != 1 || rectTransform.localScale.z != 1)
            {
                line += " scale=" + rectTransform.localScale;
            }
            if (rectTransform.localEulerAngles.z != 0)
            {
                line += " rotation=" + rectTransform.localEulerAngles.z.ToString("0.##", CultureInfo.InvariantCulture);
            }
            ScrollRect scrollRect = item.Value.GetComponent<ScrollRect>();
            if (scrollRect != null)
            {
                line += " scroll=" + scrollRect.normalizedPosition;
            }
            Slider slider = item.Value.GetComponent<Slider>();
            if (slider != null)
            {
                line += " value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            }
            Console.WriteLine(line);
        }
    }
}
