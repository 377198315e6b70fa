/*
 * Checks two framework rules, each in its own Game that is disposed at the end of the test. The
 * first is how the event dispatcher treats a fire-once listener that is added after an event was
 * already sent. The second is when the persistent database writes its values to its file.
 */
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Core.EventSystem;
using Xunit;

// Rules of the framework the game boots on.
public class FrameworkTests
{
    [Fact]
    public void FireOnceListenerAddedLateStillGetsTheLastEventOnce()
    {
        using var game = new Game(boot: false);
        var heard = new List<object>();
        EventDispatcher.AddEventListener("e", (type, payload) => heard.Add("every " + payload["n"]), false);
        EventDispatcher.DispatchEvent("e", new Dictionary<string, object> { { "n", 1 } });
        EventDispatcher.AddEventListener("e", (type, payload) => heard.Add("once " + payload["n"]), true);
        EventDispatcher.DispatchEvent("e", new Dictionary<string, object> { { "n", 2 } });
        // The fire-once listener hears the last event as soon as it is added ("once 1" comes
        // before "every 2") and does not hear the second event, while the other listener hears
        // both.
        Assert.Equal(new object[] { "every 1", "once 1", "every 2" }, heard);
    }

    [Fact]
    public void DatabaseWritesUnflushedValuesOnlyWhenPersistedOrBackgrounded()
    {
        using var game = new Game();
        var file = Path.Combine(game.DataPath, "persistency.json");
        string OnDisk() => File.Exists(file) ? File.ReadAllText(file) : "";
        GameServices.DB.SetInt("held", 7);
        Assert.DoesNotContain("held", OnDisk());
        GameServices.DB.SetInt("flushed", 8, true);
        // A write with flush set to true also writes the earlier held value, not just its own key.
        Assert.Contains("held", OnDisk());
        GameServices.DB.SetInt("later", 9);
        // Pausing writes the pending "later" value to disk, and the value stays readable
        // afterwards.
        game.Do("pause");
        Assert.Contains("later", OnDisk());
        Assert.Equal(9, GameServices.DB.GetInt("later", 0));
    }
}
