// Stand-in for SRDebugger (SRDebugger, SRDebugger.Services, SRF.Service): a service registry, the debug service and a console service that keeps the log.
using System;
using System.Collections.Generic;
using SRDebugger.Services;
using SRDebugger.Services.Implementation;
using UnityEngine;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

namespace SRF
{
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        // As in the library, the debug service is created on first request.
        public static T GetService<T>() where T : class
        {
            if (!services.ContainsKey(typeof(T)) && typeof(T) == typeof(IDebugService))
                RegisterService<IDebugService>(new DebugServiceImpl());
            return services.TryGetValue(typeof(T), out object s) ? (T)s : null;
        }

        public static bool HasService<T>() where T : class => services.ContainsKey(typeof(T));

        public static void RegisterService<T>(object service) where T : class => services[typeof(T)] = service;
    }
}

namespace SRDebugger.Services
{
    public interface IDebugService
    {
    }

    public class ConsoleEntry
    {
        public string Message;
        public string StackTrace;
        public LogType LogType;
    }

    public interface IConsoleService
    {
        IReadOnlyList<ConsoleEntry> Entries { get; }
    }
}

namespace SRDebugger.Services.Implementation
{
    public class DebugServiceImpl : IDebugService
    {
    }

    // Registers itself and keeps every log entry Unity reports through Application.logMessageReceived.
    public class StandardConsoleService : IConsoleService
    {
        readonly List<ConsoleEntry> entries = new List<ConsoleEntry>();

        public IReadOnlyList<ConsoleEntry> Entries { get { lock (entries) return entries.ToArray(); } }

        public StandardConsoleService()
        {
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                lock (entries) entries.Add(new ConsoleEntry { Message = condition, StackTrace = stackTrace, LogType = type });
            };
            SRF.Service.SRServiceManager.RegisterService<IConsoleService>(this);
        }
    }
}
