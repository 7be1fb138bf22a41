namespace Plot_and_Store.Utility;

/// <summary>
/// The program's version, read from its assembly: AppVersionString (major.minor.build) is the
/// version recorded with trials and in log file names; DisplayAppVersion is the one shown in the
/// window title.
/// </summary>
public static class ApplicationConstants
{
    public static string AppVersionString { get; } = typeof(ApplicationConstants).Assembly.GetName().Version.ToString(3);

    public static string DisplayAppVersion => "v" + AppVersionString;
}
