using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh: the scene the example builds, on an empty data folder, with every
// static of the game and the stand-ins as at the first start.
public sealed class Game : IDisposable
{
    static List<(FieldInfo field, object value, bool empty)> statics;

    public string DataPath { get; }

    public Game(bool boot = true, string dataPath = null)
    {
        HeadlessHost.Reset();
        RestoreStatics();
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        if (boot)
        {
            Scene.Load();
            Wait(1);
        }
    }

    // A second start on the same data, as after the app was closed.
    public Game Restart()
    {
        HeadlessHost.Quit();
        return new Game(true, DataPath);
    }

    public string Screen => Program.Screen();
    public void Do(string line) => Program.Run(line);
    public void Wait(float seconds) => HeadlessHost.RunSeconds(seconds);
    public void Click(string path) => Do("click Canvas/" + path);
    public T Menu<T>() where T : Component => Scene.Canvas.GetComponentInChildren<T>(true);

    public void Dispose()
    {
        Assert.Empty(HeadlessHost.Exceptions);
    }

    static void RestoreStatics()
    {
        if (statics == null)
        {
            statics = new List<(FieldInfo, object, bool)>();
            foreach (var type in new[] { typeof(GameServices).Assembly, typeof(Scene).Assembly }.SelectMany(a => a.GetTypes()))
            {
                if (type.ContainsGenericParameters) continue;
                try { RuntimeHelpers.RunClassConstructor(type.TypeHandle); } catch (Exception) { }
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    var value = f.GetValue(null);
                    statics.Add((f, value, value is ICollection c && c.Count == 0));
                }
            }
            return;
        }
        foreach (var (field, value, empty) in statics)
        {
            if (!field.IsInitOnly) field.SetValue(null, value);
            if (empty) value.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
        }
    }
}
