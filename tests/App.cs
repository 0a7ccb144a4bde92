// The app, booted once per test process as the player starts it (Program.Main with a data folder of
// its own), then driven one typed command at a time through the player's command layer. The engine and
// the scripts keep static state for the whole process, so every test runs in this one app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Player;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class App
    {
        public static string Data;
        public static string BootScreen;   // the screen after the first frame
        public static string TitleScreen;  // the screen once the title is up
        public static int BootLoveNum;     // read from the birthday table right after boot
        public static string BootName;     // the stored input's name right after boot
        public static string BootIds;      // the loaded results' ids right after boot
        public static bool Online = true;  // what the local stand-in of the internet answers

        public static void Boot()
        {
            if (Data != null)
            {
                return;
            }
            Data = Path.Combine(Path.GetTempPath(), "welrofen-tests-" + Environment.ProcessId);
            if (Directory.Exists(Data))
            {
                Directory.Delete(Data, true);
            }
            Directory.CreateDirectory(Data);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(Data, true); } catch (Exception) { } };
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Listen());
            EngineHost.Seed(7);
            // A saved result and a stored input from an earlier run: boot loads the one and clears the other.
            File.WriteAllText(Path.Combine(Data, "WELROFEN.save"), "{\"resultDatas\":[{\"id\":77,\"selfInputData\":{\"BirthDatetimeString\":\"1990-01-05\",\"BloodType\":1,\"SexType\":1},"
                + "\"partnerInputData\":{\"BirthDatetimeString\":\"1990-01-12\",\"BloodType\":2,\"SexType\":2},\"nameData\":\"Old\",\"loveRate\":42,\"loveComment\":\"a b c d\","
                + "\"enthusiasm\":50,\"leadingPower\":50,\"takeControlOfSex\":50,\"maturity\":\"m\",\"troubleWind\":\"t\",\"loveHelp\":\"h\",\"isLock\":false,"
                + "\"year\":2020,\"month\":1,\"day\":2,\"hour\":3,\"minute\":4,\"second\":5}],\"score\":5000}");
            EngineHost.SetDataPath(Data);
            WELROFEN.Data.InputDataValue.SetNameValue(new WELROFEN.Data.InputDataValue(), "stale");
            TextWriter old = Console.Out;
            TextReader oldIn = Console.In;
            StringWriter boot = new StringWriter();
            Console.SetOut(boot);
            Console.SetIn(new StringReader(""));
            try
            {
                Program.Main(new[] { "--data", Data });
            }
            finally
            {
                Console.SetOut(old);
                Console.SetIn(oldIn);
            }
            BootScreen = boot + Do("show");
            BootLoveNum = WELROFEN.Util.DBUtil.GetLoveNum(2000, 1, 1);
            BootName = WELROFEN.Data.InputDataValue.GetNameValue(WELROFEN.Data.InputDataValue.GetValue());
            BootIds = string.Join(",", WELROFEN.Data.ResultDataManager.GetResultDatas().Select(r => r.id));
            Do("wait 3");
            TitleScreen = Do("show");
        }

        // Each line as the player runs it: the command, then one frame; returns what it printed.
        public static string Do(params string[] lines)
        {
            Boot();
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                foreach (string line in lines)
                {
                    Commands.Run(line);
                    Commands.Frame();
                }
            }
            finally
            {
                Console.SetOut(old);
            }
            return sw.ToString();
        }

        public static string Show()
        {
            return Do("show");
        }

        public static GameObject Find(string name)
        {
            return Commands.Active().FirstOrDefault(go => go.name == name);
        }

        public static T Find<T>() where T : Component
        {
            return Commands.Active().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static bool Loaded(string scene)
        {
            return EngineHost.LoadedScenes.Contains(scene);
        }

        public static string Log()
        {
            using (FileStream f = new FileStream(Path.Combine(Data, "Player.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new StreamReader(f).ReadToEnd();
            }
        }

        // Back to the title from wherever the last test left the app: the screen scene is swapped as the
        // scripts swap scenes, then the title starts.
        public static void Title(bool editor = false)
        {
            Boot();
            Do("wait 2");
            EngineHost.SetEditor(editor);
            Online = true;
            foreach (string s in EngineHost.LoadedScenes.ToList())
            {
                if (s != "CommonScene" && s != "DontDestroyOnLoad")
                {
                    SceneManager.UnloadSceneAsync(s);
                }
            }
            SceneManager.LoadSceneAsync("TitleScene", LoadSceneMode.Additive);
            Do("wait 3");
        }

        // A stand-in of the internet on 127.0.0.1, used as HttpClient's proxy: every request gets 200
        // while Online, 503 otherwise.
        private static int Listen()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    using (TcpClient c = listener.AcceptTcpClient())
                    {
                        NetworkStream s = c.GetStream();
                        StringBuilder head = new StringBuilder();
                        while (!head.ToString().EndsWith("\r\n\r\n"))
                        {
                            int b = s.ReadByte();
                            if (b < 0)
                            {
                                break;
                            }
                            head.Append((char)b);
                        }
                        byte[] answer = Encoding.ASCII.GetBytes((Online ? "HTTP/1.1 200 OK" : "HTTP/1.1 503 Offline") + "\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                        s.Write(answer, 0, answer.Length);
                    }
                }
            });
            t.IsBackground = true;
            t.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }
    }
}
