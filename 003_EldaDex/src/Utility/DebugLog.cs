/*
 * Static logging front end. Write forwards messages as information entries to a logger taken from
 * the current ILoggerFactory. That factory starts as one writing to Debug output at Trace level
 * and can be replaced at runtime.
 */
using SolmeLix.Bridge;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;

namespace EldaDex.Utility
{
    internal static class DebugLog
    {
        private static ILoggerFactory _loggerFactory;

        static DebugLog()
        {
            LoggerFactory = Microsoft.Extensions.Logging.LoggerFactory.Create(builder =>
                builder
                .SetMinimumLevel(LogLevel.Trace)
                .AddDebug()
            );
        }

        public static ILoggerFactory LoggerFactory
        {
            get => _loggerFactory;

            set
            {
                // Null is rejected. Assigning the same factory again does nothing, and only a
                // different factory rebuilds the cached logger, whose category is MasterBridge.
                if (value is null)
                    throw new ArgumentNullException(nameof(value));

                if (_loggerFactory != value)
                {
                    _loggerFactory = value;
                    _logger = _loggerFactory.CreateLogger<MasterBridge>();
                }
            }
        }
        private static ILogger _logger;

        /// <summary>
        /// Logs the specified message as information through the current logger.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public static void Write(string format, params object[] args)
        {
            var logger = _logger; // cache reference for thread safety

            // Nothing is logged while no logger exists.
            if (logger is null)
                return;

            // The text is passed as a message template with args, so braces in it are treated as
            // placeholders.
            logger.LogInformation(format, args);
        }
    }
}
