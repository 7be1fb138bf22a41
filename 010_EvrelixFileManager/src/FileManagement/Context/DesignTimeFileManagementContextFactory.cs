/*
 * Gives EF Core tooling a context for migrations, pointed at a fixed local SQLite file.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Data.Sqlite;

namespace Evrelix.FileManager.FileManagement.Context;

/// <summary>
/// This is a design time initializer for EF migrations
/// </summary>
class DesignTimeFileManagementContextFactory : IDesignTimeDbContextFactory<FileManagementContext>
{
    public FileManagementContext CreateDbContext(string[] args)
    {
        // The file name is relative, so the database lands in the tool's current working
        // directory; args are not read.
        var connectionStringBuilder = new SqliteConnectionStringBuilder { DataSource = "design-instance-db.db" };
        var optionsBuilder = new DbContextOptionsBuilder();
        optionsBuilder.UseSqlite(connectionStringBuilder.ToString());
        return new FileManagementContext(optionsBuilder.Options);
    }
}
