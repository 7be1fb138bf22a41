/*
 * Holds the application name, version and Shpf-writing flag. On construction it builds a
 * per-application folder under the user's roaming application data directory and creates it if
 * absent.
 */
using System;
using System.IO;

namespace FileUtility.File_System;

public class ProjectInformation
{
  public string AppDataDirectory { get; }
  public bool WriteShpf { get; set; }

  internal string ApplicationName { get; set; }
  internal string ApplicationVersion { get; set; }

  public ProjectInformation(string applicationName, string version = "", bool writeShpf = true)
  {
    ApplicationName = applicationName;
    ApplicationVersion = version;
    WriteShpf = writeShpf;
    AppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evrelix, Inc", ApplicationName);
    // CreateDirectory also creates any missing parent folders.
    if (!Directory.Exists(AppDataDirectory)) Directory.CreateDirectory(AppDataDirectory);
  }
}
