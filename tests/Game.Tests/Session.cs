using System;
using System.IO;
using Host;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The game started through the start, as the host starts it, in a data folder of its own;
    /// played with the host's commands. A second session on the same folder is a restart.
    /// </summary>
    public class Session
    {
        readonly StringWriter output = new StringWriter();
        readonly Commands commands;
        public readonly Device Device;

        public Session(string dataPath = null, Action<Device> setup = null)
        {
            Device = new Device { DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")), Seed = 1 };
            setup?.Invoke(Device);
            commands = new Commands(output);
            commands.Start(Device);
            // OppoAdAndroid's static constructor makes the "OppoAdManager" object once per process; a reset engine needs it again.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OppoAdAndroid).TypeHandle);
            if (OppoAdManager.Instance == null) new GameObject(nameof(OppoAdManager), typeof(OppoAdManager));
        }

        public string Log => output.ToString();

        public bool Logged(string text) => Log.Contains(text);

        /// <summary>Runs host commands, one a line; returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            var start = output.GetStringBuilder().Length;
            foreach (var line in lines) commands.Execute(line);
            return output.ToString().Substring(start);
        }

        public string Screen() => Commands.DescribeScreen();

        public Session Restart() => new Session(Device.DataPath, d => { d.DebugBuild = Device.DebugBuild; d.Region = Device.Region; });
    }
}
