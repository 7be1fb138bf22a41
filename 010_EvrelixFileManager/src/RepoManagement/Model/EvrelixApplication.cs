/*
 * Holds application-wide state in a single database row: which repository is selected and whether
 * the file system migration has run, a flag that can only move from false to true.
 */
namespace Evrelix.FileManager.RepoManagement.Model
{
    public class EvrelixApplication
    {
        private bool _hasFileSystemBeenMigrated;

        private EvrelixApplication() { } //for EF applying configurations

        public EvrelixApplication(Repository selectedRepository)
        {
            SelectedRepository = selectedRepository ?? throw new ArgumentNullException(nameof(selectedRepository));
        }

        public int AppId { get; private set; }
        public Repository SelectedRepository { get; set; } = null!;
        public bool HasFileSystemBeenMigrated
        {
            get => _hasFileSystemBeenMigrated;
            set
            {
                // Once the flag is true, any further set throws, even setting true again, so the
                // flag is one-way.
                if (_hasFileSystemBeenMigrated)
                {
                    throw new ArgumentException("The file system has already been migrated. HasFileSystemBeenMigrated cannot be changed after being set to true.", nameof(value));
                }
                _hasFileSystemBeenMigrated = value;
            }
        }
    }
}
