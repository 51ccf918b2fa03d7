// Test helper: boots the game through the engine stand-in with its data in a fresh temporary folder.
using System;
using System.IO;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WCBM.Tests
{
    public sealed class Game : IDisposable
    {
        public Game(string firstScene = "Initialization")
        {
            // Each game gets its own temporary folder, so saves from one test never reach another;
            // the environment variable points the game's data there.
            DataFolder = Path.Combine(Path.GetTempPath(), "wcbm-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable(Application.DataFolderVariable, DataFolder);
            // Subscribed before booting, so errors logged during startup are collected too.
            Application.logMessageReceived += OnLog;
            Debug.Print = false;
            Engine.Boot(firstScene);
        }

        public string DataFolder { get; }
        public Commands Commands { get; } = new Commands(TextWriter.Null);
        public System.Collections.Generic.List<string> Errors { get; } = new System.Collections.Generic.List<string>();

        public void Wait(float seconds) => Engine.Run(seconds);

        // A test fails on any exception or error that the game logs.
        public void Dispose()
        {
            Engine.Reset();
            Application.logMessageReceived -= OnLog;
            // A folder that can't be deleted is left behind rather than failing the test; only
            // logged errors fail it, and the check runs after the cleanup.
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
            Xunit.Assert.True(Errors.Count == 0, "The game logged:\n" + string.Join("\n", Errors));
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Warnings and plain logs are ignored; only errors and exceptions count.
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(condition + "\n" + stackTrace);
        }
    }
}
