/*
 * Starts the host, loads one scene and then drives it with text commands read line by line from
 * standard input. Main takes the scene name (Splash by default), an optional level for
 * GamePlayScene and an optional difficulty. It points persistentDataPath at GAME_DATA or a "save"
 * folder, registers the scene builders and loads the scene. Commands.Execute runs each line,
 * catches and prints any error so the loop goes on, and uses reflection in call to reach component
 * methods by type and method name. The loop stops on quit, at end of input, or once
 * Application.quitRequested is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The host: loads a scene, then runs typed commands against it until quit or end of input.
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Splash";
        // For example, "GamePlay 2 1" loads GamePlay with Level 2 and difficulty 1, while
        // "GamePlay" alone gives Level -1.
        GamePlayScene.Level = args.Length > 1 ? int.Parse(args[1]) : -1;
        if (args.Length > 2) Constants.difficulty = int.Parse(args[2]);
        string data = Environment.GetEnvironmentVariable("GAME_DATA");
        // A relative GAME_DATA value, or "save", resolves against the current directory and is
        // created if missing.
        Application.persistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(data) ? "save" : data);
        Directory.CreateDirectory(Application.persistentDataPath);
        Commands.RegisterScenes();
        EngineHost.LoadSceneNow(scene);
        string line;
        // quitRequested is checked before each read, so a quit raised during the last command ends
        // the loop without reading further input.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            if (!Commands.Execute(line, Console.Out)) break;
    }
}

public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void RegisterScenes()
    {
        EngineHost.RegisterScene("Splash", SplashScene.Build);
        EngineHost.RegisterScene("MainMenu", MenuScene.Build);
        // Main and MainMenu build the same menu scene.
        EngineHost.RegisterScene("Main", MenuScene.Build);
        EngineHost.RegisterScene("GamePlay", GamePlayScene.Build);
    }

    // Runs one command line; false on quit or once the game asked to quit.
    public static bool Execute(string line, TextWriter output)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of spaces.
        string[] p = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing but still report whether a quit was
        // requested.
        if (p.Length == 0 || p[0].StartsWith("#")) return !Application.quitRequested;
        try
        {
            switch (p[0])
            {
                case "quit": return false;
                // For example, "wait 1.5" advances the host by 1.5 seconds; the invariant culture
                // keeps the dot as the decimal sign.
                case "wait": EngineHost.Run(float.Parse(p[1], Inv)); break;
                case "call": Call(p, output); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true)); break;
                // Everything after the command word is one button name, so "hold Fire 1" holds
                // "Fire 1".
                case "hold": Input.SetButton(string.Join(" ", p.Skip(1)), true); break;
                case "release": Input.SetButton(string.Join(" ", p.Skip(1)), false); break;
                // The last token is the value and the tokens between are the name: "axis Mouse X
                // 0.5" sets "Mouse X" to 0.5.
                case "axis": Input.SetAxis(string.Join(" ", p.Skip(1).Take(p.Length - 2)), float.Parse(p[p.Length - 1], Inv)); break;
                case "show": Show(p.Length > 1 ? string.Join(" ", p.Skip(1)) : null, output); break;
                case "prefs":
                    foreach (string k in PlayerPrefs.Keys().OrderBy(k => k, StringComparer.Ordinal))
                        output.WriteLine(k + " = " + PlayerPrefs.Describe(k));
                    break;
                default: output.WriteLine("unknown command: " + p[0]); break;
            }
        }
        catch (Exception e)
        {
            // Errors thrown inside an invoked method arrive wrapped by reflection, so the inner
            // exception is reported instead.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            output.WriteLine("error: " + e.Message + " (" + e.GetType().Name + ")");
        }
        return !Application.quitRequested;
    }

    // call OBJECT Type.Method [ARG]: what a button's OnClick does; a public static method of the type works too.
    static void Call(string[] p, TextWriter output)
    {
        if (p.Length < 3 || !p[2].Contains('.')) { output.WriteLine("usage: call OBJECT Type.Method [ARG]"); return; }
        // GameObject.Find returns null for inactive objects, so only active objects can be called.
        GameObject go = GameObject.Find(p[1]);
        if (go == null) { output.WriteLine("no active object " + p[1]); return; }
        string typeName = p[2].Substring(0, p[2].IndexOf('.')), methodName = p[2].Substring(p[2].IndexOf('.') + 1);
        // IsType also matches base classes, so naming a base type finds the first component
        // derived from it.
        Component comp = go.GetComponents<Component>().FirstOrDefault(c => IsType(c.GetType(), typeName));
        if (comp == null) { output.WriteLine(p[1] + " has no " + typeName); return; }
        string arg = p.Length > 3 ? string.Join(" ", p.Skip(3)) : null;
        // Candidates are public instance or static methods of that name. With an argument, they
        // are ordered by Fit of the first parameter, then by fewer parameters, and must take at
        // least one. Without one, the first whose parameters are all optional wins. For example,
        // "5" against M(string) and M(int) picks M(int), because Fit gives 0 versus 2.
        MethodInfo m = comp.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(x => x.Name == methodName).OrderBy(x => arg == null ? 0 : Fit(arg, x.GetParameters().FirstOrDefault()))
            .ThenBy(x => x.GetParameters().Length)
            .FirstOrDefault(x => arg == null ? x.GetParameters().All(q => q.IsOptional) : x.GetParameters().Length >= 1);
        if (m == null) { output.WriteLine(typeName + " has no public method " + methodName + (arg == null ? "()" : "(arg)")); return; }
        ParameterInfo[] ps = m.GetParameters();
        // Type.Missing makes Invoke use each optional parameter's default; only the first slot is
        // replaced by the argument.
        object[] args = ps.Select(q => (object)Type.Missing).ToArray();
        if (arg != null) args[0] = Convert(arg, ps[0].ParameterType);
        object result = m.Invoke(comp, args);
        // Void methods print nothing; return values print with invariant formatting, and a null
        // result prints "null".
        if (m.ReturnType != typeof(void)) output.WriteLine(result == null ? "null" : System.Convert.ToString(result, Inv));
    }

    static bool IsType(Type t, string name)
    {
        // Compares simple names only, so a type in any namespace with that name matches.
        for (; t != null; t = t.BaseType) if (t.Name == name) return true;
        return false;
    }

    // How well ARG fits an overload's first parameter: its own type, a number for a number, then text.
    static int Fit(string arg, ParameterInfo q)
    {
        // Methods without parameters rank last (9) whenever an argument is given.
        if (q == null) return 9;
        object v = Convert(arg, typeof(object));
        // For example, "3" becomes int 3 and ranks 0 for an int parameter, 1 for float, 2 for
        // string and 3 for others such as bool.
        if (q.ParameterType.IsInstanceOfType(v)) return 0;
        if (v is int && q.ParameterType == typeof(float)) return 1;
        return q.ParameterType == typeof(string) ? 2 : 3;
    }

    // ARG as int, float, bool or text, then as the parameter's type.
    static object Convert(string arg, Type to)
    {
        if (to == typeof(string)) return arg;
        if (to.IsEnum) return Enum.Parse(to, arg, true);
        // Tries int, then float, then bool: "3" becomes int, "3.5" becomes float, "True" becomes
        // bool, and anything else stays text.
        object v = int.TryParse(arg, NumberStyles.Integer, Inv, out int i) ? i
            : float.TryParse(arg, NumberStyles.Float, Inv, out float f) ? f
            : bool.TryParse(arg, out bool b) ? b : (object)arg;
        // A value of another type is changed to the target type, so an int becomes a double. Text
        // that cannot convert throws, and Execute prints it.
        return to.IsInstanceOfType(v) ? v : System.Convert.ChangeType(v, to, Inv);
    }

    // show [OBJECT]: the active objects as a tree, with what each one shows.
    static void Show(string name, TextWriter output)
    {
        // Without a name, every active root is printed; ToList takes the roots as they are before
        // printing starts.
        if (name == null) { foreach (GameObject r in EngineHost.Roots.ToList()) if (r.activeSelf) Tree(r, 0, output); return; }
        GameObject go = GameObject.Find(name);
        if (go == null) output.WriteLine("no active object " + name);
        else Tree(go, 0, output);
    }

    static void Tree(GameObject go, int depth, TextWriter output)
    {
        string s = new string(' ', depth * 2) + go.name;
        Text text = go.GetComponent<Text>();
        if (text != null) s += " \"" + text.text + "\"";
        Image image = go.GetComponent<Image>();
        // Fill is always shown for an Image, and alpha only when it is below 1.
        if (image != null) s += " fill=" + image.fillAmount.ToString("0.##", Inv) + (image.color.a < 1 ? " color.a=" + image.color.a.ToString("0.##", Inv) : "");
        Button button = go.GetComponent<Button>();
        if (button != null) s += " interactable=" + button.interactable;
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group != null) s += " alpha=" + group.alpha.ToString("0.##", Inv);
        ParticleSystem ps = go.GetComponent<ParticleSystem>();
        if (ps != null) s += ps.isPlaying ? " playing" : " stopped";
        output.WriteLine(s);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            // Inactive children, and everything beneath them, are left out.
            if (child.activeSelf) Tree(child, depth + 1, output);
        }
    }
}
