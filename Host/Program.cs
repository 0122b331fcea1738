// The start: does the engine's part (server stand-in, scenes, frame loop) and prints what the screen shows.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 20f;

            var server = new Server.GameServer();
            Environment.SetEnvironmentVariable("STUB_SERVER_URL", server.Start());

            PlayerLoop.RealTime = true;
            Scenes.Register();
            SceneManager.LoadScene("Logo");
            PlayerLoop.RunUntil(() => PlayerLoop.QuitRequested, seconds);

            Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
            foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            {
                if (label.gameObject.activeInHierarchy)
                    Console.WriteLine(label.name + ": " + label.text);
            }

            server.Stop();
        }
    }
}
