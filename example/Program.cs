// The start: plays Unity's part (builds the scene, runs frames at 60 per second of game time, turns typed
// lines into input) and prints the screen after each line.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    const string Help = "lines: click <path> [n] | touch x,y x,y ... | key escape | wait <seconds> | pause | resume | quit";

    public static int Main()
    {
        Scene.Load();
        HeadlessHost.RunSeconds(1);
        Console.WriteLine(Screen());
        string line;
        while (!HeadlessHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") { HeadlessHost.Quit(); return 0; }
            try { Run(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException) { Console.WriteLine(e.Message + "\n" + Help); continue; }
            Console.WriteLine(Screen());
        }
        HeadlessHost.Quit();
        return 0;
    }

    // One typed line: an input device of the host, then half a second of frames so transitions end.
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                // The n-th (from 1) of the active objects at the path, as where a list repeats one name.
                var target = FindAll(words.Length > 1 ? words[1] : "").ElementAtOrDefault(words.Length > 2 ? int.Parse(words[2]) - 1 : 0);
                if (target == null) throw new ArgumentException("no active object at " + string.Join(" ", words.Skip(1)));
                HeadlessHost.Click(target);
                break;
            case "touch":
                Touch(words.Skip(1).Select(Point).ToArray());
                break;
            case "key" when words.Length > 1 && words[1] == "escape":
                HeadlessHost.PressKey(KeyCode.Escape);
                break;
            case "wait":
                HeadlessHost.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "pause":
                HeadlessHost.Pause(true);
                return;
            case "resume":
                HeadlessHost.Pause(false);
                break;
            default:
                throw new ArgumentException("unknown line: " + line);
        }
        HeadlessHost.RunSeconds(0.5f);
    }

    static DateTime lastTouch = DateTime.MinValue;

    // A finger as a person moves it: the game ignores a new piece for up to 0.75 s of wall-clock time after a
    // drop, so a touch starts at least 0.8 s after the previous one, however fast the lines come in.
    public static void Touch(Vector2[] worldPoints)
    {
        var wait = lastTouch.AddMilliseconds(800) - DateTime.Now;
        if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
        HeadlessHost.Touch(worldPoints);
        lastTouch = DateTime.Now;
    }

    static GameObject[] FindAll(string path)
    {
        var names = path.Split('/');
        var found = new[] { GameObject.Find(names[0]) }.Where(g => g != null);
        foreach (var name in names.Skip(1))
            found = found.SelectMany(g => Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject).Where(c => c.name == name && c.activeInHierarchy));
        return found.ToArray();
    }

    static Vector2 Point(string text)
    {
        var xy = text.Split(',');
        if (xy.Length != 2) throw new FormatException("a point is x,y: " + text);
        return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
    }

    // The screens shown (active children of the canvas) with their active texts, filled images (their fill) and
    // buttons (one that takes no click marked "(off)", e.g. a locked level); a run of equal entries is counted once.
    public static string Screen()
    {
        var text = new StringBuilder();
        for (int i = 0; i < Scene.Canvas.transform.childCount; i++)
        {
            var screen = Scene.Canvas.transform.GetChild(i);
            if (!screen.gameObject.activeInHierarchy) continue;
            var texts = Runs(screen.GetComponentsInChildren<Component>().Select(c =>
                c is TMPro.TMP_Text t && !string.IsNullOrEmpty(t.text) ? Path(t.transform, screen) + ": " + t.text.Replace("\n", " ")
                : c is UnityEngine.UI.Image i && i.type == UnityEngine.UI.Image.Type.Filled ? Path(i.transform, screen) + ": fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)
                : null).Where(t => t != null), " | ");
            var buttons = Runs(screen.GetComponentsInChildren<UnityEngine.UI.Button>()
                .Select(b => Path(b.transform, screen) + (b.interactable ? "" : "(off)")), " ");
            if (texts.Length == 0 && buttons.Length == 0) continue;
            text.Append("[" + screen.name + "]");
            if (texts.Length > 0) text.Append(" " + texts);
            if (buttons.Length > 0) text.Append(" buttons: " + buttons);
            text.AppendLine();
        }
        var camera = Camera.main;
        if (camera != null && camera.transform.position.y != 0)
            text.AppendLine("[Camera] y: " + camera.transform.position.y.ToString("0.##", CultureInfo.InvariantCulture));
        return text.ToString().TrimEnd();
    }

    static string Runs(System.Collections.Generic.IEnumerable<string> items, string separator)
    {
        var runs = new System.Collections.Generic.List<(string item, int count)>();
        foreach (var item in items)
            if (runs.Count > 0 && runs[^1].item == item) runs[^1] = (item, runs[^1].count + 1);
            else runs.Add((item, 1));
        return string.Join(separator, runs.Select(r => r.count > 1 ? r.item + " x" + r.count : r.item));
    }

    static string Path(Transform t, Transform top) => t == top ? "" : t.parent == top ? t.name : Path(t.parent, top) + "/" + t.name;
}
