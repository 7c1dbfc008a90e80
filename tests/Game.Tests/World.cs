using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A fresh engine world and data folder for one test, with the game's log kept for checks.
    /// </summary>
    public class World : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly string DataPath;

        public World()
        {
            Engine.Reset();
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Application.persistentDataPath = DataPath;
            Debug.isDebugBuild = false;
            Engine.LogReceived += OnLog;
        }

        void OnLog(LogType type, string message) => Log.Add(message);

        public bool Logged(string text) => Log.Exists(l => l.Contains(text));

        public void Dispose() => Engine.LogReceived -= OnLog;
    }
}
