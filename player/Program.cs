// The start: sets the engine stand-in up from the options, registers the scene builders, loads the
// first scene and runs one frame after each command read from standard input.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The default data folder is "save" under the current directory.
            string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
            string scene = "CommonScene";
            for (int i = 0; i < args.Length; i++)
            {
                // next is null after the last argument. An option that takes a value always skips
                // one argument with i++.
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data": data = next; i++; break;
                    case "--scene": scene = next; i++; break;
                    case "--editor": EngineHost.SetEditor(true); break;
                    case "--screen":
                        // "--screen 1080x1920" splits at 'x' and calls SetScreen(1080, 1920). A
                        // missing height throws.
                        string[] wh = (next ?? "").Split('x');
                        EngineHost.SetScreen(int.Parse(wh[0]), int.Parse(wh[1]));
                        i++;
                        break;
                    default:
                        // Any unknown argument prints the usage line and exits with code 2 before
                        // anything loads.
                        Console.Error.WriteLine("usage: Player [--data DIR] [--editor] [--screen WxH] [--scene NAME]");
                        return 2;
                }
            }
            EngineHost.SetDataPath(Path.GetFullPath(data));
            foreach (Type t in typeof(Program).Assembly.GetTypes())
            {
                // Scene builders are found by convention rather than listed. A public
                // parameterless static Build in a static class (which reflection sees as abstract
                // and sealed) named "...Builder" in Player.Scenes is registered under its name
                // minus "Builder". For example, InputSceneBuilder registers as "InputScene".
                MethodInfo build = t.GetMethod("Build", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes);
                if (t.Namespace == "Player.Scenes" && t.IsAbstract && t.IsSealed && t.Name.EndsWith("Builder") && build != null)
                {
                    EngineHost.RegisterScene(t.Name.Substring(0, t.Name.Length - "Builder".Length), (Action)Delegate.CreateDelegate(typeof(Action), build));
                }
            }
            // A failed first load is printed instead of ending the program. The frame after it
            // still runs.
            Commands.Guard(() => SceneManager.LoadScene(scene));
            Commands.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with '#' are skipped, so command scripts can hold
                // comments. "quit" ends the loop with exit code 0, as end of input does.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line == "quit")
                {
                    break;
                }
                Commands.Run(line);
                // A frame runs after every command, even an unknown or failed one, so script
                // reactions show up before the next line is read.
                Commands.Frame();
            }
            return 0;
        }
    }
}
