using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A run of the game as a player starts it: the host's scenes, its own save folder, the
    /// player's commands, and what the run printed.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        public Player Player { get; }
        public string DataPath { get; }

        public Session(string scene = Scenes.Main, string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "sakura-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            EngineLoop.Reset();
            Console.SetOut(_output);
            Scenes.Register();
            Player = new Player(_output);
            Player.Start(scene);
        }

        /// <summary>Runs the command lines and returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            int start = _output.GetStringBuilder().Length;
            foreach (string line in lines) { Player.Run(line); }
            return _output.ToString().Substring(start);
        }

        /// <summary>Everything printed so far.</summary>
        public string Output => _output.ToString();

        /// <summary>Ends this run and starts the game again on the same save folder.</summary>
        public Session Restart(string scene = Scenes.Main)
        {
            Dispose();
            return new Session(scene, DataPath);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Console.SetOut(_console);
        }
    }
}
