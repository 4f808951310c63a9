using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityPlayer;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One game played through the console player in fast mode, in its own data folder.</summary>
public sealed class Session : IDisposable
{
    public readonly string Dir;
    readonly StringWriter output = new StringWriter();
    public ConsolePlayer Runner;

    public Session(string dir = null)
    {
        Dir = dir ?? NewDir();
        Start();
    }

    public static string NewDir() => Path.Combine(Path.GetTempPath(), "citytest-" + Guid.NewGuid().ToString("N"), "data");

    public void Start()
    {
        ResetGame();
        Runner = new ConsolePlayer(Dir, output) { Fast = true };
        Runner.Start();
    }

    /// <summary>Runs the commands and returns what the player printed for them.</summary>
    public string Do(params string[] lines)
    {
        int mark = output.GetStringBuilder().Length;
        foreach (string l in lines) Runner.Execute(l);
        return output.ToString().Substring(mark);
    }

    public void Restart()
    {
        Runner.Stop();
        Start();
    }

    /// <summary>A new process starts with the game's statics as declared; tests share one, so each start puts them back.</summary>
    static void ResetGame()
    {
        var types = new List<Type>(typeof(City).Assembly.GetTypes());
        types.RemoveAll(t => t.IsGenericTypeDefinition);
        foreach (Type t in types) System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        foreach (Type t in types)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        // The initializers run again (reflection won't rerun them, a direct call does); one that reads
        // another type's statics waits until that one has run.
        types.RemoveAll(t => t.TypeInitializer == null);
        for (int pass = 0; types.Count > 0 && pass < 5; pass++)
            types.RemoveAll(t =>
            {
                var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                try { rerun.Invoke(null, null); return true; }
                catch (TargetInvocationException) { return false; }
            });
    }

    /// <summary>Marks every mission before <paramref name="mission"/> done (none when it is null).</summary>
    public static void MissionsDoneBefore(string mission)
    {
        var done = new Dictionary<string, int>();
        for (int i = 0; mission != null && (string)MissionDefs.items[i]["id"] != mission; i++) done[(string)MissionDefs.items[i]["id"]] = 1;
        MissionDefs.LoadCompleted(done);
    }

    public string Log => File.Exists(Path.Combine(Dir, "Player.log")) ? File.ReadAllText(Path.Combine(Dir, "Player.log")) : "";

    public void Dispose() => Runner.Stop();
}
