using System;
using System.Globalization;
using System.Linq;
using LannoLor.Application.Game;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VR;

namespace LannoLor.Example
{
    /// <summary>
    /// Plays Unity's part: registers the scenes, loads "ApplicationManager" and runs frames, with the device's input
    /// read as commands from standard input, one a line.
    /// </summary>
    internal static class Program
    {
        private const string Usage = "commands: run SECONDS | key NAME | look NAME | pause | resume | quit";

        private static void Main()
        {
            Scenes.Register();
            SceneManager.LoadScene("ApplicationManager");
            Console.WriteLine(Usage);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                Console.WriteLine(Command(words[0], words.Length > 1 ? words[1] : string.Empty) ?? Status());
            }

            Host.Quit();
        }

        /// <summary>
        /// Carries out a command; returns what is wrong with it, or null.
        /// </summary>
        internal static string Command(string command, string argument)
        {
            float seconds;
            KeyCode key;
            switch (command)
            {
                case "run" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                    Host.Run(seconds);
                    return null;
                case "key" when Enum.TryParse(argument, out key):
                    Host.PressKey(key);
                    Host.Frame(1f / 60f);
                    return null;
                case "look":
                    return Look(argument) ? null : "no object named " + argument;
                case "pause":
                case "resume":
                    Host.Pause(command == "pause");
                    return null;
                default:
                    return Usage;
            }
        }

        /// <summary>
        /// The loaded scenes, the active game and level, whether the pause menu is open, and the current language.
        /// </summary>
        internal static string Status()
        {
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(index => SceneManager.GetSceneAt(index).name);
            var applicationManager = GameManager.applicationManager;
            return string.Format("scenes: {0} | game {1} level {2} | pause menu {3} | language {4}",
                string.Join(", ", scenes),
                applicationManager.ActiveLevel.GameIndex,
                applicationManager.ActiveLevel.LevelIndex,
                applicationManager.UIManager.IsPauseMenuOpen ? "open" : "closed",
                I2.Loc.LocalizationManager.CurrentLanguage);
        }

        /// <summary>
        /// Turns the head, and the main camera that follows it, to face the named object.
        /// </summary>
        private static bool Look(string name)
        {
            var target = Enumerable.Range(0, SceneManager.sceneCount)
                .SelectMany(index => SceneManager.GetSceneAt(index).GetRootGameObjects())
                .SelectMany(root => root.GetComponentsInChildren<Transform>())
                .FirstOrDefault(transform => transform.name == name);
            var camera = Camera.main;
            if (target == null || camera == null) return false;

            var rotation = Quaternion.LookRotation(target.position - camera.transform.position);
            Host.SetNodePose(VRNode.Head, InputTracking.GetLocalPosition(VRNode.Head), rotation);
            Host.Frame(1f / 60f);
            return true;
        }
    }
}
