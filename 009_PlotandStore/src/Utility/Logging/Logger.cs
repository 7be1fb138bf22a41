/*
 * A process-wide logger factory that must be set once through Initialize before anything reads
 * Factory. Reading Factory first throws InvalidOperationException. A second call to Initialize
 * throws ApplicationException and leaves the first factory in place.
 */
using Microsoft.Extensions.Logging;

namespace Plot_and_Store.Utility.Logging;
internal class Logger
{
    private static ILoggerFactory? _factory;
    public static ILoggerFactory Factory
    {
        get
        {
            if (_factory is null)
            {
                throw new InvalidOperationException("Logging is not initialized");
            }
            return _factory;
        }
        private set
        {
            if (_factory is not null)
            {
                throw new ApplicationException("Logger is already initialized");
            }
            _factory = value;
        }
    }

    public static void Initialize(Action<ILoggingBuilder> builder)
    {
        Factory = LoggerFactory.Create(builder);
    }
}
