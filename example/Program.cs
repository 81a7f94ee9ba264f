// The start: does the engine's part of starting the game. It registers the handler objects of
// every scene, loads "Title Scene", runs the frame loop, and reads typed lines that stand for the
// player's clicks and typing:
//   click <object> <method> [args]   press a button, e.g. click TitleSceneHandler ClickPlay
//   row <text> <method> [args]       press a button on the list row that shows the text,
//                                    e.g. row game_2 ClickJoin (the second room's Join)
//   type <object> <field> <text>     type into an input field of a handler
//   key <Return|Tab|Escape>          press a key
//   focus <on|off>                   the window gains or loses the focus
//   show                             the active scene and the texts that are visible
//   wait <seconds>                   let the game run
//   quit
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Title Scene");
        EngineLoop.Frame();

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        while (true)
        {
            string line;
            if (lines.TryTake(out line, 33))
            {
                if (!Run(line.Trim())) return;
            }
            else if (lines.IsCompleted) return;
            EngineLoop.Frame();
        }
    }

    /// <summary>Runs one typed line; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                Show();
                break;
            case "wait":
                DateTime until = DateTime.Now.AddSeconds(double.Parse(words[1]));
                while (DateTime.Now < until)
                {
                    EngineLoop.Frame();
                    Thread.Sleep(16);
                }
                break;
            case "key":
                EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "focus":
                EngineLoop.Focus(words[1] == "on");
                break;
            case "click":
                Click(words[1], words[2], words.Skip(3).ToArray());
                break;
            case "row":
                Row(words[1], words[2], words.Skip(3).ToArray());
                break;
            case "type":
                Type(words[1], words[2], string.Join(" ", words.Skip(3)));
                break;
            default:
                Console.WriteLine("? click, row, type, key, focus, show, wait, quit");
                break;
        }
        return true;
    }

    /// <summary>The object of that name, or its persistent copy.</summary>
    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name) ?? GameObject.Find(name + "DontDestroy");
        if (go == null) Console.WriteLine("no active object " + name);
        return go;
    }

    static void Click(string objectName, string method, string[] args)
    {
        GameObject go = Find(objectName);
        if (go == null || !Invoke(go, method, args)) Console.WriteLine("no method " + method + " on " + objectName);
    }

    /// <summary>The smallest active object with the method whose texts show the given text.</summary>
    static void Row(string text, string method, string[] args)
    {
        GameObject row = EngineLoop.Objects
            .Where(o => o.activeInHierarchy && o.GetComponentsInChildren<MonoBehaviour>().Any(s => s.gameObject == o && s.GetType().GetMethods().Any(m => m.Name == method)))
            .Where(o => o.GetComponentsInChildren<Text>().Any(t => t.text.Contains(text)))
            .OrderBy(o => o.GetComponentsInChildren<Text>().Length).FirstOrDefault();
        if (row == null || !Invoke(row, method, args)) Console.WriteLine("no row showing " + text + " with " + method);
    }

    static bool Invoke(GameObject go, string method, string[] args)
    {
        foreach (MonoBehaviour script in go.GetComponentsInChildren<MonoBehaviour>().Where(s => s.gameObject == go))
        {
            foreach (MethodInfo m in script.GetType().GetMethods().Where(x => x.Name == method).OrderByDescending(x => x.GetParameters().Length))
            {
                object[] values = Bind(m.GetParameters(), args);
                if (values == null) continue;
                try
                {
                    m.Invoke(script, values);
                }
                catch (TargetInvocationException e)
                {
                    EngineLoop.LogException(e.InnerException);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The typed words as the method's arguments: the last one takes the rest of the line, so a
    /// text can have spaces, a single text takes the empty text when no word is typed, and a
    /// missing optional one takes its default. Null when they do not fit.
    /// </summary>
    static object[] Bind(ParameterInfo[] ps, string[] args)
    {
        int required = ps.Count(p => !p.IsOptional);
        if (ps.Length == 0) return args.Length == 0 ? new object[0] : null;
        if (args.Length == 0 && ps.Length == 1 && ps[0].ParameterType == typeof(string)) return new object[] { string.Empty };
        for (int used = Math.Min(ps.Length, args.Length); used >= Math.Max(required, 1); used--)
        {
            object[] values = ps.Select(p => p.IsOptional ? p.DefaultValue : null).ToArray();
            try
            {
                for (int i = 0; i < used; i++)
                {
                    string arg = i == used - 1 ? string.Join(" ", args.Skip(i)) : args[i];
                    values[i] = Convert.ChangeType(arg, ps[i].ParameterType);
                }
                return values;
            }
            catch (FormatException)
            {
            }
        }
        return null;
    }

    static void Type(string objectName, string field, string text)
    {
        GameObject go = Find(objectName);
        if (go == null) return;
        foreach (MonoBehaviour script in go.GetComponentsInChildren<MonoBehaviour>().Where(s => s.gameObject == go))
        {
            FieldInfo f = script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            InputField input = f == null ? null : f.GetValue(script) as InputField;
            if (input == null) continue;
            input.text = text;
            return;
        }
        Console.WriteLine("no input field " + field + " on " + objectName);
    }

    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in EngineLoop.Objects.Where(o => o.activeInHierarchy))
        {
            foreach (Text t in go.GetComponentsInChildren<Text>().Where(c => c.gameObject == go && c.text != string.Empty))
                Console.WriteLine("  " + Path(go) + ": " + t.text);
            foreach (InputField t in go.GetComponentsInChildren<InputField>().Where(c => c.gameObject == go && c.text != string.Empty))
                Console.WriteLine("  " + Path(go) + " [input]: " + t.text);
        }
    }

    /// <summary>Where an object stands, e.g. LobbyHandler2/allPlayersListScript/ListedPlayerName/nameOnUI.</summary>
    static string Path(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            if (t.name != "(blank)") path = t.name + "/" + path;
        }
        return path;
    }
}
