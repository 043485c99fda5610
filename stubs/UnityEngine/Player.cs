// The stand-in's player API, what the example and the tests call in place of a device: start the
// build's scenes with a data folder, step frames or seconds, reset everything.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Player
    {
        // the tween engine's frame step and reset (set by the DOTween replacement)
        public static Action OnTweens, OnReset;

        // forgets every object, timer and saved value in memory; the data folder is where PlayerPrefs live
        public static void Reset(string dataFolder)
        {
            foreach (var g in Scene.objects.Where(g => g.transform.parent == null).ToList()) Scene.DestroyNow(g);
            Scene.Clear();
            Resources.prefabs.Clear();
            OnReset?.Invoke();
            Time.time = 0;
            Time.frameCount = 0;
            Input.EndFrame();
            Debug.errors.Clear();
            AudioSource.played.Clear();
            NativeHost.calls.Clear();
            Application.persistentDataPath = dataFolder;
            PlayerPrefs.Reload();
        }

        // builds scene 0 of `scenes` (the build's scenes, by index) after a reset
        public static void Start(Action[] scenes, string dataFolder)
        {
            Reset(dataFolder);
            Scene.builders.AddRange(scenes);
            scenes[0]();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Scene.Frame();
        }

        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / Time.deltaTime - 1e-4));

        public static string[] Errors => Debug.errors.ToArray();
    }
}
