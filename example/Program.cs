// The start: builds a scene, runs it on game time and takes typed commands from standard input.
//   dotnet run --project example -- [game|attack|gamecar|angle|rotate] [--ads on|off] [--channel NAME] [--prefs FILE]
// Commands, one per line: wait SECONDS | click PATH | drag FROMPATH TOPATH | hold KEY SECONDS |
//   touch SECONDS | show PATH | call PATH Component.Method [ARGS...] | call PATH Component.field | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>
    {
        ["game"] = GameScene.Build, ["attack"] = DemoScenes.Attack, ["gamecar"] = DemoScenes.GameCar,
        ["angle"] = DemoScenes.Angle, ["rotate"] = DemoScenes.Rotate,
    };

    public static void Main(string[] args)
    {
        string scene = "game", prefs = "game.prefs";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--ads": SdkSettings.AdsOn = args[++i] == "on"; break;
                case "--channel": SdkSettings.Channel = args[++i]; break;
                case "--prefs": prefs = args[++i]; break;
                default: scene = args[i]; break;
            }
        }
        PlayerPrefs.FilePath = Path.GetFullPath(prefs);
        EngineHost.LoadScene(scenes[scene]);
        EngineHost.Run(1f);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                Do(w);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }

    static void Do(string[] w)
    {
        switch (w[0])
        {
            case "wait": EngineHost.Run(Num(w[1])); break;
            case "click": Host.Click(w[1]); break;
            case "drag": Host.Drag(w[1], w[2]); break;
            case "hold": Host.Hold(Enum.Parse<KeyCode>(w[1], true), Num(w[2])); break;
            case "touch": Host.Touch(Num(w[1])); break;
            case "show": Console.WriteLine(Host.Show(w[1])); break;
            case "call": Call(w); break;
            default: Console.WriteLine("error: unknown command " + w[0]); break;
        }
    }

    // call PATH Component.Method ARGS: a method nothing in the game calls, e.g. CritPanel.TriggerCritCar 3 4
    // (a Vector3 takes three numbers); call PATH Component.field prints a public field.
    static void Call(string[] w)
    {
        string[] cm = w[2].Split('.');
        GameObject go = SceneKit.Find(w[1]) ?? throw new InvalidOperationException(w[1] + " not found");
        foreach (Component c in go.GetComponents<Component>())
        {
            FieldInfo f = c.GetType().Name == cm[0] ? c.GetType().GetField(cm[1]) : null;
            if (f != null)
            {
                Console.WriteLine(f.GetValue(c));
                return;
            }
            MethodInfo m = c.GetType().Name == cm[0] ? c.GetType().GetMethod(cm[1]) : null;
            if (m != null)
            {
                ParameterInfo[] ps = m.GetParameters();
                var values = new object[ps.Length];
                for (int i = 0, k = 3; i < ps.Length; i++)
                {
                    values[i] = ps[i].ParameterType == typeof(Vector3) ? new Vector3(Num(w[k++]), Num(w[k++]), Num(w[k++]))
                        : Convert.ChangeType(w[k++], ps[i].ParameterType, CultureInfo.InvariantCulture);
                }
                Console.WriteLine(m.Invoke(c, values) ?? "done");
                return;
            }
        }
        throw new InvalidOperationException(w[2] + " not found on " + w[1]);
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
