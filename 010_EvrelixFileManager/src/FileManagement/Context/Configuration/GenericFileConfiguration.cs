/*
 * Maps GenericFile to its own table keyed by GenericFileId. Each file must belong to a Trial, and
 * deleting the trial deletes its generic files.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class GenericFileConfiguration : IEntityTypeConfiguration<GenericFile> {
    public void Configure(EntityTypeBuilder<GenericFile> builder) {
      builder.ToTable(nameof(GenericFile));
      builder.HasKey(f => f.GenericFileId);
      builder.HasOne(f => f.Trial)
        .WithMany(t => t.GenericFiles)
        .OnDelete(DeleteBehavior.Cascade);
      builder.Navigation(f => f.Trial)
        .IsRequired();
    }
  }
}
