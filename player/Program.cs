// The start: plays the host's part of the Unity player. It loads the first scene, runs frames in real time
// (about 30 a second) and takes typed commands from standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using norletia.unity.bakuro;

public static class Program
{
    const float Frame = 1f / 30;
    const string Help = "commands: click NAME, slide NAME, key NAME, type TEXT, wait SECONDS, pause, resume, look, quit";

    public static int Main()
    {
        Scenes.Register();
        Application.LoadLevel(0);
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Console.WriteLine(Help);
        var clock = Stopwatch.StartNew();
        double next = 0, waitUntil = 0;
        bool paused = false;
        while (!Host.quit)
        {
            if (!paused) Host.Step(Frame);
            next += Frame;
            double ahead = next - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            if (clock.Elapsed.TotalSeconds < waitUntil) continue;
            if (lines.IsCompleted) break;
            if (!lines.TryTake(out string command)) continue;
            string[] words = command.Trim().Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "click":
                case "slide":
                    GameObject target = Host.Find(arg);
                    if (target == null) Console.WriteLine("nothing named '" + arg + "' can be clicked now");
                    else if (words[0] == "click") Host.Click(target);
                    else Host.Slide(target);
                    break;
                case "key":
                    if (Enum.TryParse(arg, out KeyCode key)) Host.PressKey(key);
                    else Console.WriteLine("no key '" + arg + "'");
                    break;
                case "type":
                    if (!Host.Type(arg)) Console.WriteLine("no keyboard is open");
                    break;
                case "wait":
                    if (double.TryParse(arg, out double seconds)) waitUntil = clock.Elapsed.TotalSeconds + seconds;
                    else Console.WriteLine("wait takes seconds");
                    break;
                case "pause":
                case "resume":
                    paused = words[0] == "pause";
                    Host.Pause(paused);
                    break;
                case "look":
                    Console.Write(Look());
                    break;
                case "quit":
                    Host.quit = true;
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("unknown command '" + words[0] + "'; " + Help);
                    break;
            }
        }
        return 0;
    }

    /// <summary>The screen as a plain renderer would show it: scene, clickable buttons, board, texts and sprites.</summary>
    public static string Look()
    {
        var screen = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
        GameObject[] shown = Host.Scene().Where(go => go.activeInHierarchy).ToArray();
        screen.Append("buttons: " + string.Join(" ", shown.Where(go => go.GetComponent<Command>() != null).Select(go => go.name).Distinct()) + "\n");
        Cell[] cells = shown.Select(go => go.GetComponent<Cell>()).Where(c => c != null).ToArray();
        foreach (var row in cells.GroupBy(c => c.transform.parent.name[0]))
            screen.Append("  " + string.Join("  ", row.Select(Tile)) + "\n");
        GameObject d0 = Host.Find("D0"), d1 = Host.Find("D1");
        if (d0 != null && d0.renderer.material.mainTexture != null)
            screen.Append("timer: " + d0.renderer.material.mainTexture.name + d1.renderer.material.mainTexture.name + "\n");
        foreach (GameObject go in shown)
        {
            TextMesh text = go.GetComponent<TextMesh>();
            if (text != null && text.text.Length > 0) screen.Append(go.transform.parent.name + "/" + go.name + ": " + text.text + "\n");
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null && go.transform.parent.GetComponent<Cell>() == null)
                screen.Append(go.name + " shows " + sprite.sprite.name + "\n");
        }
        return screen.ToString();
    }

    /// <summary>A tile as NAME:state, the state ?? while hidden, its icon while revealed, matched once exposed; [L] locked, [P] padlocked.</summary>
    static string Tile(Cell cell)
    {
        string state = cell.isExposed() ? "matched" : cell.isRevealed() ? cell.getIconSprite().name : "??";
        if (cell.isLocked()) state += "[L]";
        else if (cell.getDecoration() != null && cell.getDecoration() == Wildcards.instance.padlock) state += "[P]";
        return cell.transform.parent.name + ":" + state;
    }
}
