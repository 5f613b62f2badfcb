using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LannoLor.Application;
using LannoLor.Application.Game;
using LannoLor.Example;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LannoLor.Tests
{
    /// <summary>
    /// Starts the example as a new user would, on a fresh engine, and keeps the errors that the log receives.
    /// </summary>
    internal sealed class Player
    {
        /// <summary>
        /// One preferences file per test process. It is static so every Player in the process
        /// shares it, which lets a later Player read back what an earlier one saved.
        /// </summary>
        internal static readonly string PlayerPrefsPath =
            Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lannolor-tests-" + Environment.ProcessId)).FullName, "prefs");

        internal readonly List<string> Errors = new List<string>();
        internal readonly List<string> Warnings = new List<string>();

        internal Player(bool start = true, string culture = "en-US")
        {
            // Set before the scenes load, because the language is chosen from the current culture.
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            Host.Reset();
            Host.PlayerPrefsPath = PlayerPrefsPath;
            // Plain log messages are dropped; warnings and every other log type are kept.
            UnityEngine.Application.logMessageReceived += (condition, stackTrace, type) =>
                (type == LogType.Warning ? Warnings : type == LogType.Log ? new List<string>() : Errors).Add(condition);
            if (!start) return;
            Scenes.Register();
            SceneManager.LoadScene("ApplicationManager");
        }

        internal ApplicationManager App => GameManager.applicationManager;

        internal GameManager Level => App.UIManager.CurrentGameManager;

        internal string Status => Program.Status();

        internal void Run(float seconds) => Host.Run(seconds);

        /// <summary>
        /// A null result means the command succeeded, so any other result fails the test.
        /// </summary>
        internal void Look(string name) => Assert.Null(Program.Command("look", name));

        internal void Key(string name) => Assert.Null(Program.Command("key", name));

        /// <summary>From the start, gazes at the home level's Play button and waits for the game's level to begin.</summary>
        internal void PlayLevel()
        {
            Run(10);
            Look("Play");
            Run(14);
        }

        /// <summary>From a level, gazes at its Quit button and waits for the score screen to take input.</summary>
        internal void QuitLevel()
        {
            Look("Quit");
            Run(3);
        }

        internal static T Find<T>(string name) where T : Component
        {
            // Searches every loaded scene, including inactive objects, and returns the first match
            // by object name, or null.
            for (var index = 0; index < SceneManager.sceneCount; index++)
            {
                foreach (var root in SceneManager.GetSceneAt(index).GetRootGameObjects())
                {
                    foreach (var component in root.GetComponentsInChildren<T>(true))
                    {
                        if (component.name == name) return component;
                    }
                }
            }

            return null;
        }
    }
}
