/*
 * Copies a trial's directory tree into the export area and hands back the trial object it
 * received, so the export stores that same entity graph.
 */
using System.IO;
using System.Threading.Tasks;
using Evrelix.FileManager.FileManagement.Context;
using Evrelix.FileManager.FileManagement.Model;

// ReSharper disable once CheckNamespace

namespace Evrelix.FileManager.FileManagement.Exporters;

public class DefaultTrialFileCopier : ITrialFileCopier
{
    public Task<Trial> CopyTrialFilesToExportDirectoryAsync(Trial trial, string appTrialFilesDirectory,
        string exportedTrialFilesDirectory, FileManagementContext exportContext)
    {
        CopyFilesRecursively(appTrialFilesDirectory, exportedTrialFilesDirectory);
        return Task.FromResult(trial);
    }

    private static void CopyFilesRecursively(string sourcePath, string targetPath)
    {
        // Directories are created first, so every target folder exists before File.Copy writes
        // into it; e.g. with source /a and target /b, /a/x maps to /b/x.
        foreach (var dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dirPath.Replace(sourcePath, targetPath));

        foreach (var newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
            File.Copy(newPath, newPath.Replace(sourcePath, targetPath), true);
    }
}
