using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// One static engine world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world, empty PlayerPrefs and the game's statics as at program start,
// with the example's scenes registered; Log holds what the game printed.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        EngineHost.Reset();
        foreach (var type in typeof(GameController).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (type.TypeInitializer != null) Rerun(type.TypeInitializer);
        }
        Commands.RegisterScenes();
        Console.SetOut(Log);
    }

    // Runs a static constructor again (reflection's Invoke skips one that has run).
    static void Rerun(ConstructorInfo cctor)
    {
        var method = new DynamicMethod("cctor", null, Type.EmptyTypes, cctor.Module, true);
        var il = method.GetILGenerator();
        il.Emit(OpCodes.Call, cctor);
        il.Emit(OpCodes.Ret);
        ((Action)method.CreateDelegate(typeof(Action)))();
    }

    public void Dispose() { Console.SetOut(console); }

    // Runs example commands; returns what they printed.
    protected static string Do(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines) Commands.Execute(line, output);
        return output.ToString();
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    protected static GameObject Obj(string name) { return GameObject.Find(name); }
    protected static string Text(string name) { return Obj(name).GetComponent<UnityEngine.UI.Text>().text; }

    // Loads the menu and runs it for a while.
    protected static void Menu(float seconds = 0.5f) { EngineHost.LoadSceneNow("MainMenu"); EngineHost.Run(seconds); }

    // Loads GamePlay at that level index (-1: Constants.levelSelected) and runs it for a while.
    protected static void Play(int level, float seconds)
    {
        GamePlayScene.Level = level;
        EngineHost.LoadSceneNow("GamePlay");
        EngineHost.Run(seconds);
    }
}
