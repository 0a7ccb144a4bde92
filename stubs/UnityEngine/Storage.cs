// Stand-in for Unity's engine API (PlayerPrefs, Resources, TextAsset, WWW): PlayerPrefs in a file in
// persistentDataPath, Resources from the Resources folder beside the program, WWW as a real HTTP GET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Kept in PlayerPrefs.json in persistentDataPath; every change is written through at once (a Unity
    // player writes on Save and on quit).
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Data;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload() { s_Data = null; }

        private static Dictionary<string, object> Data
        {
            get
            {
                if (s_Data == null)
                {
                    s_Data = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, JsonNode> e in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                        {
                            JsonObject v = e.Value.AsObject();
                            if (v.ContainsKey("int"))
                            {
                                s_Data[e.Key] = (int)v["int"];
                            }
                            else
                            {
                                s_Data[e.Key] = (string)v["string"];
                            }
                        }
                    }
                }
                return s_Data;
            }
        }

        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static void SetInt(string key, int value) { Set(key, value); }

        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Data.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        private static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        public static void Save()
        {
            JsonObject root = new JsonObject();
            foreach (KeyValuePair<string, object> e in Data)
            {
                JsonObject v = new JsonObject();
                if (e.Value is int i)
                {
                    v["int"] = i;
                }
                else
                {
                    v["string"] = (string)e.Value;
                }
                root[e.Key] = v;
            }
            File.WriteAllText(FilePath, root.ToJsonString());
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            m_Name = name;
            m_Bytes = bytes;
        }

        public byte[] bytes { get { return m_Bytes; } }

        // UTF-8, without a byte order mark.
        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>
        /// Only files ending in one of these four extensions are found, and each comes back as a
        /// TextAsset. Unity's Resources.Load finds any kind of asset, and also reads text assets
        /// with extensions not listed here, such as .xml or .yaml.
        /// </summary>
        private static readonly string[] Extensions = { ".csv", ".txt", ".json", ".bytes" };

        // path is relative to the Resources folder beside the program, without extension.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in Extensions)
            {
                string file = Path.Combine(dir, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            }
            return null;
        }
    }

    // A real HTTP GET; HttpClient's default handler honours the machine's proxy settings.
    public class WWW : IDisposable
    {
        /// <summary>
        /// Requests here give up after 30 seconds and report "Request timeout" as their error.
        /// Unity's WWW sets no time limit of its own.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string m_Url;
        private readonly Task m_Task;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;

        public WWW(string url)
        {
            m_Url = url;
            m_Task = Fetch();
        }

        private async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(m_Url).ConfigureAwait(false))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if ((int)response.StatusCode >= 400)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        // Blocks until the request ends: a coroutine waiting on it resumes on the next frame with the result.
        internal void WaitDone() { m_Task.Wait(); }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
        public string text { get { return isDone ? new UTF8Encoding(false).GetString(m_Bytes) : string.Empty; } }

        // Lets go of the downloaded bytes.
        public void Dispose() { m_Bytes = new byte[0]; }
    }
}
