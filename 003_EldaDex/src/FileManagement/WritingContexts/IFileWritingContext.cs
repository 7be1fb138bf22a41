/*
 * Opens, saves and closes a file, and is disposable through IDisposable.
 */
using System;

namespace EldaDex.FileManagement.WritingContexts;

public interface IFileWritingContext : IDisposable
{
    void OpenFile();
    void SaveFile();
    void CloseFile();
}
