// The start: loads the first scene, runs the stand-in engine's frame loop and reads commands (tree, send, type, wait, quit) from standard input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityStandIn;

static class Program
{
    const float Frame = 1f / 60f;
    static readonly BlockingCollection<string> input = new BlockingCollection<string>();

    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "--make-data")
        {
            if (args.Length < 3) { Console.Error.WriteLine("usage: Host --make-data <json> <out>"); return 2; }
            MakeData.Run(args[1], args[2]);
            return 0;
        }

        // The stand-in game server, on this machine unless the client's setting names another.
        GameServer.WebServer server = null;
        if (new Uri(LO_ClientNetwork.WebConfig.GATESERVER_IP).IsLoopback)
        {
            string prefix = $"http://127.0.0.1:{LO_ClientNetwork.WebConfig.GATESERVER_PORT}/";
            server = GameServer.WebServer.Start(prefix, Environment.GetEnvironmentVariable("GAMESERVER_SEED"));
            Console.WriteLine($"[host] game server on {prefix}");
        }

        Engine.SceneBuilder = SceneBuilder.Build;
        // What the game's prefabs leave empty: a panel's closing animation (Panel_Base.OnBack closes at once without one),
        // the formation's runtime lists; and what they hold off: a squad slot's "out exploring" mark, the dialog's name box.
        Placeholders.LeftEmpty = f => f.DeclaringType.Name == "Panel_Base" && f.Name == "_offAnim" || f.DeclaringType.Name == "FormationSet" && f.IsPublic;
        Placeholders.LeftInactive = f => f.DeclaringType.Name == "UISquadSelectSlot" && f.Name == "_goExplo"
            || f.DeclaringType.Name == "Panel_DialogNovel" && f.Name == "_inputNickName";
        // A digit wheel's cells hold their digits, 0-9, on their labels (the equipment creator reads the centred one).
        Placeholders.Held = (f, i, e) => { if (f.Name.EndsWith("digits") && e is Transform cell) cell.gameObject.AddComponent<UILabel>().text = i.ToString(); };
        Engine.SceneChanged += s => Console.WriteLine($"[scene] {s}");
        new Thread(ReadInput) { IsBackground = true }.Start();

        Engine.LoadScene(args.Length > 0 ? args[0] : "Scene_Logo");
        while (!Engine.QuitRequested)
        {
            Engine.Step(Frame);
            if (input.TryTake(out var line))
            {
                if (!Commands.Run(line)) break;
                continue;
            }
            if (input.IsCompleted) break;
            Thread.Sleep(15);
        }
        server?.Stop();
        Console.WriteLine("[host] quit");
        return 0;
    }

    static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null) input.Add(line);
        input.CompleteAdding();
    }

    public static void Wait(float seconds)
    {
        int frames = (int)Math.Ceiling(seconds / Frame - 1e-4);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step(Frame);
    }

    public static float ParseSeconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
