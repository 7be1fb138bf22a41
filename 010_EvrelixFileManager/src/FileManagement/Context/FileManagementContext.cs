/*
 * Exposes the file-management entities as DbSets and assembles the model from per-entity
 * configuration classes when EF Core builds it. Contexts are created through factories with a
 * provider already chosen in the options, such as the SQLite setups used for design time and
 * exports.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Evrelix.FileManager.FileManagement.Context.Configuration;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context;

public class FileManagementContext : DbContext
{
    /// <summary>
    /// This constructor is needed when untilizing the context factory interface.
    /// </summary>
    internal FileManagementContext(DbContextOptions options) : base(options)
    {
    }

    public DbSet<ApplicationVersion> ApplicationVersions { get; set; }
    public DbSet<Trial> Trials { get; set; }
    public DbSet<ShpfFile> ShpfFiles { get; set; }
    public DbSet<GenericFile> GenericFiles { get; set; }
    public DbSet<Component> Components { get; set; }
    public DbSet<Channel> Channels { get; set; }
    public DbSet<Transform> Transforms { get; set; }
    public DbSet<Tag> Tags { get; set; }

    /// <summary>
    /// Nine configuration classes are applied, including TransformParameter, which has no DbSet
    /// here but is still mapped.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // ApplyConfiguration returns the builder, which lets the calls chain.
        modelBuilder
            .ApplyConfiguration(new ApplicationVersionConfiguration())
            .ApplyConfiguration(new ChannelConfiguration())
            .ApplyConfiguration(new ComponentConfiguration())
            .ApplyConfiguration(new GenericFileConfiguration())
            .ApplyConfiguration(new ShpfFileConfiguration())
            .ApplyConfiguration(new TransformConfiguration())
            .ApplyConfiguration(new TransformParameterConfiguration())
            .ApplyConfiguration(new TagConfiguration())
            .ApplyConfiguration(new TrialConfiguration());
        base.OnModelCreating(modelBuilder);
    }
}
