/*
 * Maps the repository entity to a table named Repository, with RepositoryId as its primary key and
 * EF conventions for the remaining columns.
 */
using Evrelix.FileManager.RepoManagement.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Evrelix.FileManager.RepoManagement.Context.Configuration;

internal class RepositoryConfiguration : IEntityTypeConfiguration<Repository>
{
    public void Configure(EntityTypeBuilder<Repository> builder)
    {
        builder.ToTable(nameof(Repository));
        builder.HasKey(r => r.RepositoryId);
    }
}
