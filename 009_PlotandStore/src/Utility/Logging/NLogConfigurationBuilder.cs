/*
 * Sets NLog's global configuration so every logger writes to the debugger output and to the file
 * at path. Both outputs use one layout: timestamp, uppercase level, logger name, message and
 * exception.
 */
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace Plot_and_Store.Utility.Logging;
internal class NLogConfigurationBuilder
{

    public static void Configure(string path)
    {
        LogManager.Setup().LoadConfiguration(builder =>
        {
            builder.ForLogger().WriteToDebug(GetSimpleLayout())
                .WriteToFile(
                    path,
                    layout: GetSimpleLayout()
                );
        });
    }

    private static Layout GetSimpleLayout()
    {
        return "[${longdate}] [${level:uppercase=true}] ${logger}: ${message} ${exception}";
    }
}
