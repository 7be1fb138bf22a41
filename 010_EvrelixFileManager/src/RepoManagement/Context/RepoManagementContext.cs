/*
 * EF context for the application and repository tables, with each entity's mapping defined in its
 * own configuration class.
 */
using Evrelix.FileManager.RepoManagement.Context.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Evrelix.FileManager.RepoManagement.Context;

public class RepoManagementContext : DbContext
{
    /// <summary>
    /// The caller-supplied options choose the database provider and connection.
    /// </summary>
    public RepoManagementContext(DbContextOptions options)
        : base(options)
    {
    }

    public DbSet<Model.EvrelixApplication> EvrelixApplications { get; set; } = default!;
    public DbSet<Model.Repository> Repositories { get; set; } = default!;

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Mappings are applied here so the table names and keys above replace EF's convention
        // defaults.
        modelBuilder.ApplyConfiguration(new EvrelixApplicationConfiguration());
        modelBuilder.ApplyConfiguration(new RepositoryConfiguration());

        base.OnModelCreating(modelBuilder);
    }
}
