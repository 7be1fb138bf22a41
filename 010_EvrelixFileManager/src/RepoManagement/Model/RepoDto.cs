/*
 * Copies the identifying and descriptive fields of a Repository into a read-only snapshot that
 * callers pass around instead of the tracked entity; LastBackupDate is not carried over.
 */
namespace Evrelix.FileManager.RepoManagement.Model
{
    public class RepoDto
    {
        public RepoDto(Repository repo)
        {
            RepositoryId = repo.RepositoryId;
            Guid = repo.Guid;
            Name = repo.Name;
            DirectoryPath = repo.DirectoryPath;
            Description = repo.Description;
        }

        public int RepositoryId { get; }
        public Guid Guid { get; }
        public string Name { get; }

        public string DirectoryPath { get; }
        public string Description { get; }

        /// <summary>
        /// Equality compares all five fields: two snapshots of the same repository differ once its
        /// name, path or description has changed, and GetHashCode uses the same fields.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is RepoDto dto &&
                RepositoryId == dto.RepositoryId &&
                Guid.Equals(dto.Guid) &&
                Name == dto.Name &&
                DirectoryPath == dto.DirectoryPath &&
                Description == dto.Description;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(RepositoryId, Guid, Name, DirectoryPath, Description);
        }
    }

}
