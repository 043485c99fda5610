// Stand-in for the game's native Android side (the activity behind EldaRaSDK.Invoke): ads, billing,
// sign-in, share and analytics are not rebuilt. It answers each code as a plain host would: ads are
// always ready and report "show" then "success" on later frames, purchases answer unpaid and restores
// nothing (only a test may grant a product), sign-in accepts a well-formed name and 18-character id
// as an adult and refuses others with a message the dialog shows. Calls are recorded for the screen
// print; later answers go back to the EldaRaSDK object as UnitySendMessage(object, "PlatformCallBack",
// "<code>,<payload>").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class NativeHost
    {
        internal static NativeHost activity = new NativeHost();
        internal static List<string> calls = new List<string>();
        // every call since the reset: "<code> <message>"
        public static IReadOnlyList<string> Calls => calls;

        // products a test has bought on the store (the stand-in itself never grants one)
        public static HashSet<string> owned = new HashSet<string>();
        // the server's config values by key (8467, 8468), as a test sets them; none by default
        public static Dictionary<string, string> config = new Dictionary<string, string>();
        // the host's own storage (sign-in and cloud save), kept on the device beside the game's data
        class Stored
        {
            public bool registered;
            public Dictionary<string, string> cloud = new Dictionary<string, string>();
        }
        Stored stored;
        static string StoreFile => System.IO.Path.Combine(Application.persistentDataPath, "native-host.json");
        Stored Store => stored ??= System.IO.File.Exists(StoreFile)
            ? Newtonsoft.Json.JsonConvert.DeserializeObject<Stored>(System.IO.File.ReadAllText(StoreFile)) : new Stored();
        void Save()
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(StoreFile, Newtonsoft.Json.JsonConvert.SerializeObject(Store));
        }
        readonly List<(int frame, string message)> pending = new List<(int, string)>();

        internal static void Reset()
        {
            activity = new NativeHost();
            calls.Clear();
            owned.Clear();
            config.Clear();
        }

        void Later(int frames, int code, string payload) => pending.Add((Time.frameCount + frames, code + "," + payload));

        // delivers the answers that are due, as UnitySendMessage does at the start of a frame
        internal void Tick()
        {
            foreach (var p in pending.Where(p => p.frame <= Time.frameCount).ToList())
            {
                pending.Remove(p);
                GameObject.Find("EldaRaSDK")?.SendMessage("PlatformCallBack", p.message);
            }
        }

        long pausedAt;
        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        static long Local => Now + (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
        string Times(long offline) => $"{{\"utcTime\":\"{Now}\",\"localTime\":\"{Local}\",\"offlineTime\":\"{offline}\"}}";

        // the app sent to the background (home key) and back: home, resume, offline time, splash ad
        internal void Paused(bool paused)
        {
            if (paused) { pausedAt = Now; Later(0, 256, ""); return; }
            Later(0, 257, "");
            Later(0, 260, (Now - pausedAt).ToString());
            Later(0, 261, Times(Now - pausedAt));
            Later(0, 277, "");
        }

        public string invoke(int type, string msg)
        {
            calls.Add(type + (string.IsNullOrEmpty(msg) ? "" : " " + msg));
            switch (type)
            {
                case 0: Later(1, 261, Times(0)); return "";
                case 512: Later(1, type, "true"); return "true";
                case 513: case 514: case 515: case 517: case 518: return "true";
                case 516: Later(1, type, "true"); return "";
                case 790: return Now.ToString();
                case 791: return Local.ToString();
                case 793: return "Android";
                case 1281: case 1283: return "true";
                case 1282: case 1284: case 1285:
                    Later(1, type, "show");
                    Later(30, type, "success");
                    return "";
                case 1537: Later(1, type, owned.Contains(msg) ? "true" : "false"); return "";
                case 1538: Later(1, type, string.Join("|", owned)); return "";
                case 2048: case 2049: Later(1, type, "1"); return "";
                case 2050: case 2051: Later(1, type, "true"); return "";
                case 2304: return Store.cloud.TryGetValue(msg, out var v) ? v : "";
                case 2305:
                    var m = Regex.Match(msg, "^\\{\"KEY\":\"(.*?)\",\"VALUE\":(\"(.*)\"|(.*))\\}$");
                    if (m.Success) Store.cloud[m.Groups[1].Value] = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
                    Save();
                    return "";
                case 8467: case 8468: return config.TryGetValue(msg, out var c) ? c : "";
                case 8704: return Store.registered ? "true" : "false";
                case 8705:
                    bool ok = Regex.IsMatch(msg, "\"username\":\"[^\"]+\"") && Regex.IsMatch(msg, "\"idCardNumber\":\"[0-9]{17}[0-9Xx]\"");
                    Store.registered |= ok;
                    Save();
                    Later(1, type, ok ? "true" : "实名认证失败，请核实后重新认证！");
                    return "";
                case 8706: return "0";
                case 8707: Store.registered = false; Save(); return "";
                default: return "";
            }
        }
    }
}
