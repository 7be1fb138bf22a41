/*
 * Base class for import transactions that can roll back their file system effects. A subclass does
 * its work in ExecuteAsync and records each directory it creates through
 * AddImportedTrialDirectory. Dispose deletes every recorded directory unless Commit was called
 * first. A caller must therefore call Commit after a successful import and before disposing, or
 * the imported files are removed.
 */
using Evrelix.FileManager.FileSystem;

namespace Evrelix.FileManager.FileManagement.Importers.Abstract
{
    public abstract class ImportTransactionBase : ITransaction<IEnumerable<Model.Trial>>
    {

        internal readonly FileSystemActions _fileSystem;


        private bool _isCommitted;

        private bool _disposedValue;
        /// <summary>
        /// Directories are kept in the order they were registered, and RevertChanges deletes them
        /// in that same order.
        /// </summary>
        private readonly List<string> _importedShpfFilesDirectories = new();

        internal ImportTransactionBase(FileSystemActions fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public abstract Task<IEnumerable<Model.Trial>> ExecuteAsync();

        public void Commit()
        {
            _isCommitted = true;
        }

        protected void AddImportedTrialDirectory(string directoryPath)
        {
            _importedShpfFilesDirectories.Add(directoryPath);
        }

        protected virtual void RevertChanges()
        {
            foreach (var path in _importedShpfFilesDirectories)
            {
                _fileSystem.DeleteDirectoryIfExists(path, true);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // This flag turns repeated Dispose calls into no-ops, so the directories are reverted
            // at most once.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (!_isCommitted)
                    {
                        RevertChanges();
                    }
                }

                _disposedValue = true;
            }
        }


        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
