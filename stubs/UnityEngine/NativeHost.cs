// Stand-in for the game's native Android side (the activity behind EldaRaSDK.Invoke): ads, billing,
// sign-in, share and analytics are not rebuilt; it answers each code as a plain host would and records
// the calls for the screen print.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class NativeHost
    {
        internal static NativeHost activity = new NativeHost();
        internal static List<string> calls = new List<string>();

        public string invoke(int type, string msg)
        {
            calls.Add(type + (string.IsNullOrEmpty(msg) ? "" : " " + msg));
            switch (type)
            {
                case 790: return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                case 791: return (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds).ToString();
                case 793: return "Android";
                default: return "";
            }
        }
    }
}
