using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sakura.Core.DebugTools
{
    /// <summary>
    /// Keeps every log Unity reports through Application.logMessageReceived from the moment it is
    /// first used, and tells listeners (the in-game console) when a log is added or the list cleared.
    /// It is a plain object that outlives scenes.
    /// </summary>
    public sealed class DebugLogs
    {
        /// <summary>
        /// One log as Unity reported it.
        /// </summary>
        public class Log
        {
            public string message;
            public string stackTrace;
            public LogType type;

            public Log(string message, string stackTrace, LogType type)
            {
                this.message = message;
                this.stackTrace = stackTrace;
                this.type = type;
            }
        }

        private static DebugLogs _instance;

        /// <summary>
        /// Created on first use, which is when it starts listening.
        /// </summary>
        public static DebugLogs Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DebugLogs();
                }
                return _instance;
            }
        }

        public event Action<Log> OnLogAdded;
        public event Action OnLogsCleared;

        private readonly List<Log> _logs = new List<Log>();

        /// <summary>
        /// Oldest first.
        /// </summary>
        public List<Log> Logs
        {
            get
            {
                return _logs;
            }
        }

        private DebugLogs()
        {
            Application.logMessageReceived += HandleLog;
        }

        private void HandleLog(string condition, string stackTrace, LogType type)
        {
            Log log = new Log(condition, stackTrace, type);
            _logs.Add(log);

            if (OnLogAdded != null)
            {
                OnLogAdded(log);
            }
        }

        public void ClearLogs()
        {
            _logs.Clear();

            if (OnLogsCleared != null)
            {
                OnLogsCleared();
            }
        }
    }
}
