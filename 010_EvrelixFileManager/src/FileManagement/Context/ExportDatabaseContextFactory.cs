/*
 * Opens a FileManagementContext on a given SQLite file and brings its schema up to date before
 * returning it. It has a blocking form and an async form, and both share one options builder.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Evrelix.FileManager.FileManagement.Context;

internal class ExportDatabaseContextFactory
{
    public FileManagementContext InitializeContext(string dbPath)
    {
        var options = GetDbContextOptionsBuilder(dbPath);
        var context = new FileManagementContext(options.Options);
        // Migrate applies any pending migrations, so a fresh path yields an export database with
        // the full schema.
        context.Database.Migrate();
        return context;
    }
    
    public async Task<FileManagementContext> InitializeContextAsync(string dbPath)
    {
        var optionsBuilder = GetDbContextOptionsBuilder(dbPath);
        var context = new FileManagementContext(optionsBuilder.Options);
        await context.Database.MigrateAsync();
        return context;
    }

    private static DbContextOptionsBuilder GetDbContextOptionsBuilder(string dbPath)
    {
        var connectionStringBuilder = new SqliteConnectionStringBuilder { DataSource = dbPath };
        var optionsBuilder = new DbContextOptionsBuilder();

        optionsBuilder
            .UseSqlite(connectionStringBuilder.ToString())
            .LogTo(m => Trace.WriteLine(m), LogLevel.Information);
        return optionsBuilder;
    }
}
