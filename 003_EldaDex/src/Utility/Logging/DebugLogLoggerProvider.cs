/*
 * Logger provider that hands out one DebugLogLogger per category name. Loggers are cached in a
 * concurrent dictionary whose keys ignore case, so "Pipeline" and "pipeline" share a logger.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace EldaDex.Utility.Logging
{
    internal sealed class DebugLogLoggerProvider : ILoggerProvider
    {
        private readonly ConcurrentDictionary<string, DebugLogLogger> _loggers = new ConcurrentDictionary<string, DebugLogLogger>(StringComparer.OrdinalIgnoreCase);

        public ILogger CreateLogger(string categoryName)
        {
            return _loggers.GetOrAdd(categoryName, name => new DebugLogLogger(name));
        }

        public void Dispose()
        {
            // Empties the cache, so later CreateLogger calls build new loggers.
            _loggers.Clear();
        }
    }
}
