/*
 * Entity for one repository: a Guid, a display name, the folder holding its files, an optional
 * last-backup time and a description.
 */
namespace Evrelix.FileManager.RepoManagement.Model
{
    public class Repository
    {
        /// <summary>
        /// The description starts empty rather than null because the setter below rejects null, so
        /// reads never return null.
        /// </summary>
        private string _description = "";

        private Repository() { } //EF

        public Repository(Guid guid, string name, string directoryPath, DateTime? lastBackupDate = default)
        {
            Guid = guid;
            Name = name;
            DirectoryPath = directoryPath;
            LastBackupDate = lastBackupDate;
        }

        public int RepositoryId { get; private set; }
        public Guid Guid { get; private set; }
        public string Name { get; set; }
        public string DirectoryPath { get; set; }
        public string Description
        {
            get => _description;
            set
            {
                if (value == null) throw new ArgumentException($"{nameof(Description)} cannot be set to null");
                _description = value;
            }
        }
        public DateTime? LastBackupDate { get; set; }
    }
}
