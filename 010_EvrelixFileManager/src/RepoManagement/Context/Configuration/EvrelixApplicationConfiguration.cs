/*
 * Maps the application entity to its own table, keyed by AppId, with a required selected
 * repository.
 */
using Evrelix.FileManager.RepoManagement.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Evrelix.FileManager.RepoManagement.Context.Configuration;

internal class EvrelixApplicationConfiguration : IEntityTypeConfiguration<EvrelixApplication>
{
    public void Configure(EntityTypeBuilder<EvrelixApplication> builder)
    {
        builder.ToTable(nameof(EvrelixApplication));
        builder.HasKey(a => a.AppId);

        // WithMany() without an argument leaves no back-collection on the repository side;
        // IsRequired makes the foreign key non-nullable.
        builder.HasOne(a => a.SelectedRepository)
        .WithMany()
        .IsRequired();
    }
}
