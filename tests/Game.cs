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

    public Game(bool boot = true, string dataPath = null, Action beforeBoot = null)
    {
        HeadlessHost.Reset();
        RestoreStatics();
        beforeBoot?.Invoke();
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        if (boot)
        {
            Scene.Load();
            Wait(1);
        }
    }

    // A second start on the same data, as after the app was closed; the store still knows what was paid.
    public Game Restart(Action afterQuit = null)
    {
        HeadlessHost.Quit();
        afterQuit?.Invoke();
        var paid = BillingStandIn.Paid.ToList();
        return new Game(true, DataPath, () => BillingStandIn.Paid.AddRange(paid));
    }

    public string Screen => Program.Screen();
    public void Do(string line) => Program.Run(line);
    public void Wait(float seconds) => HeadlessHost.RunSeconds(seconds);
    public void Click(string path) => Do("click Canvas/" + path);
    public T Menu<T>() where T : Component => Scene.Canvas.GetComponentInChildren<T>(true);

    // What the game and the stand-ins print while action runs.
    public static string Output(Action action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); } finally { Console.SetOut(old); }
        return text.ToString();
    }

    public void AcceptConsent() => Click("ConsentDialog/consentView/acceptButton");

    // Consent answered and the tutorial already done, as for a returning player.
    public void ReturningPlayer()
    {
        AcceptConsent();
        GameServices.TutorialManager.SetTutorialDone();
    }

    // A finger drawn through board cells (x 0-4, y 0-2) and lifted, paced as the example paces touches.
    public void Draw(params (int x, int y)[] cells)
    {
        Program.Touch(cells.Select(c => (Vector2)BrataRen.PaintTower.Entitas.BoardUtil.GetWorldPositionOfGridIndex(new IntVector2(c.x, c.y))).ToArray());
        Wait(0.5f);
    }

    // A tap at a world point, as the start's touch line makes it.
    public void Tap(Vector3 world) => Do(FormattableString.Invariant($"touch {world.x},{world.y}"));

    // The first cells of a snake through the board, as many as the piece count asks.
    public static (int x, int y)[] Snake(int count) =>
        Enumerable.Range(0, 15).Select(i => (i / 5 % 2 == 0 ? i % 5 : 4 - i % 5, i / 5)).Take(count).ToArray();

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
