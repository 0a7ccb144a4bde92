// Stand-in for Unity's engine API (Time, Debug, Application, Screen, Input, Camera, ScreenCapture,
// Collider2D): the simulated clock, Player.log, settings and input state set through EngineHost.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.Now; } }
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float smoothDeltaTime { get { return Engine.SmoothDeltaTime; } }

        public static float timeScale
        {
            get { return Engine.TimeScale; }
            set
            {
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                Engine.TimeScale = value;
            }
        }
    }

    // A built player logs to Player.log in persistentDataPath, not to the screen.
    public static class Debug
    {
        public static void Log(object message) { Write(null, message); }
        public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            Write("Exception", exception);
        }

        private static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"),
                (level == null ? "" : "[" + level + "] ") + text + Environment.NewLine);
        }
    }

    public static class Application
    {
        internal static string s_PersistentDataPath;
        internal static bool s_IsEditor;

        // Set by EngineHost.SetDataPath; until then a per-program folder under the user's local data.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string product = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "Player";
                    s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", product);
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static bool isEditor { get { return s_IsEditor; } }
        public static bool isPlaying { get { return true; } }

        public static void OpenURL(string url)
        {
            EngineHost.Urls.Add(url);
            Console.WriteLine("open URL " + url);
        }
    }

    public static class Screen
    {
        internal static int s_Width = 750;
        internal static int s_Height = 1334;
        internal static float s_Dpi = 326f;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return s_Dpi; } }
    }

    // One pointer (mouse or a single finger), set by EngineHost.SetPointer.
    public static class Input
    {
        private static bool s_MultiTouch = true;

        public static Vector3 mousePosition { get { return Engine.PointerPosition; } }
        public static int touchCount { get { return Engine.Pressed ? 1 : 0; } }
        public static bool anyKey { get { return Engine.Pressed; } }

        public static bool multiTouchEnabled { get { return s_MultiTouch; } set { s_MultiTouch = value; } }

        public static bool GetButtonDown(string buttonName) { return Check(buttonName) && Engine.PressedDown; }
        public static bool GetButtonUp(string buttonName) { return Check(buttonName) && Engine.PressedUp; }
        public static bool GetMouseButton(int button) { return button == 0 && Engine.Pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.PressedDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.PressedUp; }

        // Fire1 is the default input setting bound to the primary pointer button.
        private static bool Check(string buttonName)
        {
            if (buttonName != "Fire1")
            {
                throw new ArgumentException("Input Button " + buttonName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
            }
            return true;
        }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Screen pixels are world units here: x and y pass through, z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x, position.y, transform.position.z + position.z);
        }
    }

    public static class ScreenCapture
    {
        // Written at the end of the frame, as Unity does: a blank PNG of the screen size.
        public static void CaptureScreenshot(string filename)
        {
            Engine.Screenshots.Add(Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename));
        }
    }

    internal static class Png
    {
        private static uint[] s_Crc;

        internal static void WriteBlank(string path, int width, int height)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 3];
                Array.Fill(row, (byte)255);
                row[0] = 0;
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;   // bits per channel
            header[9] = 2;   // RGB
            using (FileStream f = File.Create(path))
            {
                f.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                Chunk(f, "IHDR", header);
                Chunk(f, "IDAT", raw.ToArray());
                Chunk(f, "IEND", new byte[0]);
            }
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] block = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                block[i] = (byte)type[i];
            }
            Array.Copy(data, 0, block, 4, data.Length);
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            s.Write(number, 0, 4);
            s.Write(block, 0, block.Length);
            BinaryPrimitives.WriteUInt32BigEndian(number, Crc32(block));
            s.Write(number, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            if (s_Crc == null)
            {
                s_Crc = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    s_Crc[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    // Stand-in fields: size (default 100 x 100) and offset give the box around the object's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(100f, 100f);
        public Vector2 offset;

        public Bounds bounds
        {
            get
            {
                Vector3 p = transform.position;
                return new Bounds(new Vector3(p.x + offset.x, p.y + offset.y, p.z), new Vector3(size.x, size.y, 0f));
            }
        }

        internal override void Attached() { Engine.Colliders.Add(this); }
        internal override void Detached() { Engine.Colliders.Remove(this); }

        // The boxes share some area in x,y.
        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds;
            Bounds b = other.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }
}
