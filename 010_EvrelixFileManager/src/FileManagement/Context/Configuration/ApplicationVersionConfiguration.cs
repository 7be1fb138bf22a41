/*
 * Maps ApplicationVersion to its table, key and relationships so EF Core can build the schema.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration;

internal class ApplicationVersionConfiguration : IEntityTypeConfiguration<ApplicationVersion>
{
    public void Configure(EntityTypeBuilder<ApplicationVersion> builder)
    {
        builder.ToTable("ApplicationVersion");
        
        builder.HasKey(a => a.AppVersionId);
        // Two rows may share a Version only if their ApplicationType differs.
        builder.HasIndex(a => new { a.Version, a.ApplicationType})
            .IsUnique();
        // Each ShpfFile must reference an ApplicationVersion.
        builder.HasMany(a => a.ShpfFiles)
            .WithOne(s => s.ApplicationVersion)
            .IsRequired();

        // EF Core uses the backing field, not the property.
        builder.Navigation(a => a.ShpfFiles)
            .UsePropertyAccessMode(PropertyAccessMode.Field);
    }
}
