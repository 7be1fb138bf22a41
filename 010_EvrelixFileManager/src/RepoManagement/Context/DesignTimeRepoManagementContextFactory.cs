/*
 * Builds a RepoManagementContext for EF Core's design-time tools, such as migration commands, and
 * points it at a SQLite file given by a relative path, so that path resolves against the working
 * directory.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Evrelix.FileManager.RepoManagement.Context
{
    internal class DesignTimeRepoManagementContextFactory : IDesignTimeDbContextFactory<RepoManagementContext>
    {
        public RepoManagementContext CreateDbContext(string[] args)
        {
            var rbuilder = new SqliteConnectionStringBuilder { DataSource = "design-instance-db.db" };

            var optionsBuilder = new DbContextOptionsBuilder();
            optionsBuilder.UseSqlite(rbuilder.ToString());

            return new RepoManagementContext(optionsBuilder.Options);
        }
    }
}
