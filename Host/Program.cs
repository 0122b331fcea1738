// The start: does the engine's part (server stand-in, scenes, frame loop) and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The run length in seconds comes from the first argument, read with the invariant
            // culture so "2.5" means the same in every locale; with no argument it is 20. A
            // non-numeric argument throws before anything starts.
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 20f;

            var server = new Server.GameServer();
            // The server starts first so STUB_SERVER_URL already holds the string Start returned
            // before any scene script runs.
            Environment.SetEnvironmentVariable("STUB_SERVER_URL", server.Start());

            PlayerLoop.RealTime = true;
            Scenes.Register();
            // ShowChanges is hooked before the first load, so the Logo scene's first frame is
            // printed too.
            PlayerLoop.OnFrameEnd += ShowChanges;
            SceneManager.LoadScene("Logo");
            // Frames keep running until the game sets QuitRequested or the seconds given above run
            // out.
            PlayerLoop.RunUntil(() => PlayerLoop.QuitRequested, seconds);

            Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
            // After the loop, every active label is printed once more, including empty ones, which
            // ShowChanges skips.
            foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            {
                if (label.gameObject.activeInHierarchy)
                    Console.WriteLine(label.name + ": " + label.text);
            }

            server.Stop();
        }

        static string s_strScene = "";
        /// <summary>
        /// Holds the last text printed for each label; a label not yet in it counts as changed.
        /// </summary>
        static readonly Dictionary<UILabel, string> s_dicShown = new Dictionary<UILabel, string>();

        // The screen as it changes: a new active scene, and each active label whose text is new.
        static void ShowChanges()
        {
            string scene = SceneManager.GetActiveScene().name;
            if (scene != s_strScene)
                Console.WriteLine("Scene: " + (s_strScene = scene));
            foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            {
                string shown;
                // Empty text is never printed. The dictionary write inside the print records the
                // text, so a label prints again only after its text differs.
                if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text) && (!s_dicShown.TryGetValue(label, out shown) || shown != label.text))
                    Console.WriteLine("  " + label.name + ": " + (s_dicShown[label] = label.text));
            }
        }
    }
}
