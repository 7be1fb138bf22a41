/*
 * ILogger adapter that formats each entry as level, name and message, adds any exception's full
 * text on a new line, and hands the result to DebugLog.Write.
 */
using System;
using System.Text;
using Microsoft.Extensions.Logging;

namespace EldaDex.Utility.Logging
{
    internal sealed class DebugLogLogger : ILogger
    {
        private readonly string _name;

        public DebugLogLogger(string name)
        {
            _name = name;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Every level is enabled, so no filtering happens in this logger.
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            var b = new StringBuilder();
            // For example, level Warning and name Pipeline give "[Warning] Pipeline: " before the
            // formatted message.
            b.Append($"[{logLevel}] {_name}: ");
            b.Append(formatter(state, exception));
            if (exception != null)
            {
                b.AppendLine();
                b.Append(exception.ToString());
            }

            DebugLog.Write(b.ToString());
        }
    }
}
