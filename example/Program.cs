using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part: loads the scenes, runs the frames and turns each typed line into one action on
/// the screen. End of input or Application.Quit ends it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.AddScene(Scenes.MenuPath, Scenes.MainMenu);
        SceneManager.AddScene(Scenes.GamePath, Scenes.GameScene);
        SceneManager.LoadScene("MainMenu");

        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (Application.isPlaying && !lines.IsCompleted)
        {
            Engine.Step();
            if (lines.TryTake(out string line, 10))
            {
                Act(line);
            }
        }
    }

    /// <summary>
    /// click NAME, type NAME TEXT, choose NAME INDEX, slide NAME VALUE, toggle NAME, hover NAME,
    /// point X Y, show, inspect NAME.
    /// </summary>
    static void Act(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        string rest = words.Length > 2 ? words[2] : "";
        GameObject target = words.Length < 2 ? null
            : Engine.Objects.FirstOrDefault(g => g.name == words[1] && g.activeInHierarchy)
              ?? (words[0] == "inspect" ? Engine.Objects.FirstOrDefault(g => g.name == words[1]) : null);
        if (target == null && words[0] != "show" && words[0] != "point")
        {
            Console.WriteLine("Nothing named " + (words.Length < 2 ? "" : words[1]) + " is shown.");
            return;
        }
        if (target != null && target.GetComponent<Selectable>() is Selectable control && !control.interactable && words[0] != "inspect")
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "click":
                    target.GetComponent<Button>().onClick.Invoke();
                    break;
                case "type":
                    target.GetComponent<TMP_InputField>().text = rest;
                    break;
                case "choose":
                    target.GetComponent<TMP_Dropdown>().value = int.Parse(rest);
                    break;
                case "slide":
                    target.GetComponent<Slider>().value = float.Parse(rest);
                    break;
                case "toggle":
                    Toggle toggle = target.GetComponent<Toggle>();
                    toggle.isOn = !toggle.isOn;
                    break;
                case "hover":
                    target.GetComponent<EventTrigger>()?.pointerEnter.Invoke();
                    break;
                case "point":
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(rest), 0);
                    break;
                case "show":
                    Show();
                    break;
                case "inspect":
                    Inspect(target);
                    break;
                default:
                    Console.WriteLine("Unknown action: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is NullReferenceException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("Can't " + line.Trim() + ": " + (e is NullReferenceException ? words[1] + " is no such control" : e.Message));
        }
    }

    /// <summary>
    /// The visible screen: each active object, indented under its parent, with its text or value.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().path);
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            int depth = 0;
            for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
            {
                depth++;
            }
            Console.WriteLine(new string(' ', 2 * depth) + go.name + string.Concat(go.GetComponents<Component>().Select(Describe)));
        }
        Console.WriteLine("End of screen");
    }

    static string Describe(Component component)
    {
        string state = component is Selectable control && !control.interactable ? ", disabled" : "";
        switch (component)
        {
            case TMP_Text text:
                return ": " + (text.richText ? Regex.Replace(text.text ?? "", "<[^>]*>", "") : text.text);
            case Button _:
                return " [button" + state + "]";
            case TMP_InputField field:
                return $" [field \"{field.text}\"{state}]";
            case TMP_Dropdown dropdown:
                return $" [dropdown {dropdown.value} of: {string.Join(" | ", dropdown.options.Select(o => o.text))}{state}]";
            case Slider slider:
                return $" [slider {slider.value}{state}]";
            case Toggle toggle:
                return " [toggle " + (toggle.isOn ? "on" : "off") + state + "]";
            case Image image:
                return " (colour " + (Color32)image.color + ")";
            case SpriteRenderer renderer:
                return " [sprite " + (renderer.sprite ? renderer.sprite.name : "none") + "]";
            default:
                return "";
        }
    }

    /// <summary>
    /// The public fields of each script on the object, as the inspector shows them.
    /// </summary>
    static void Inspect(GameObject go)
    {
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            Console.WriteLine(script.GetType().Name);
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Console.WriteLine("  " + field.Name + " = " + Format(field.GetValue(script)));
            }
        }
    }

    static string Format(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            case UnityEngine.Object unityObject:
                return unityObject ? unityObject.name : "null";
            case string text:
                return text;
            case IEnumerable items:
                return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
            default:
                Type type = value.GetType();
                return type.IsPrimitive || type.IsEnum ? value.ToString()
                    : "{" + string.Join(", ", type.GetFields().Select(f => f.Name + ": " + Format(f.GetValue(value)))) + "}";
        }
    }
}
