/*
 * Thin wrappers over System.IO that check whether a directory exists before creating or deleting
 * it.
 */
namespace Evrelix.FileManager.FileSystem;

internal class FileSystemActions
{
    public void CreateDirectoryIfNotExists(string directoryPath)
    {
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
    }

    public void DeleteDirectoryIfExists(string directoryPath, bool recursive = false)
    {
        if (Directory.Exists(directoryPath))
        {
            // With recursive false, deleting a directory that still holds entries throws
            // IOException.
            Directory.Delete(directoryPath, recursive);
        }
    }
}
