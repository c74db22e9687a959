using System;
using System.Collections.Generic;

namespace Sakura.Core.DebugTools
{
    /// <summary>
    /// The typed commands of the in-game console: a command is found by its name (the first word)
    /// and called with every word, its name included. Each executed line is kept in the history.
    /// </summary>
    public sealed class DebugCommands
    {
        /// <summary>
        /// A named command with the help texts shown by "help".
        /// </summary>
        public class Command
        {
            public string name;
            public string description;
            public string argsDescription;
            public Action<string[]> callback;
        }

        private static DebugCommands _instance;

        public static DebugCommands Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DebugCommands();
                }
                return _instance;
            }
        }

        private readonly List<Command> _commands = new List<Command>();
        private readonly List<string> _commandHistory = new List<string>();

        /// <summary>
        /// In the order they were added.
        /// </summary>
        public List<Command> Commands
        {
            get
            {
                return _commands;
            }
        }

        /// <summary>
        /// Every executed line, oldest first.
        /// </summary>
        public List<string> CommandHistory
        {
            get
            {
                return _commandHistory;
            }
        }

        /// <summary>
        /// A command added again under the same name replaces the older one.
        /// </summary>
        public void AddCommand(string name, Action<string[]> callback, string description = "", string argsDescription = "")
        {
            RemoveCommand(name);
            _commands.Add(new Command { name = name, callback = callback, description = description, argsDescription = argsDescription });
        }

        public void RemoveCommand(string name)
        {
            _commands.RemoveAll(command => string.Equals(command.name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Records the line in the history and runs the command named by args[0]; false when there
        /// is no such command.
        /// </summary>
        public bool ExecuteCommand(string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return false;
            }

            _commandHistory.Add(string.Join(" ", args));

            Command command = _commands.Find(c => string.Equals(c.name, args[0], StringComparison.OrdinalIgnoreCase));
            if (command == null)
            {
                return false;
            }

            command.callback(args);
            return true;
        }
    }
}
