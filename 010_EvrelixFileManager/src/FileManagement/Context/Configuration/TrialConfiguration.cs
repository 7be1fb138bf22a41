/*
 * Maps Trial to its own table keyed by TrialId, and deleting a trial deletes its ShpfFiles. EF
 * reaches ShpfFiles and Tags through their backing fields rather than their properties.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class TrialConfiguration : IEntityTypeConfiguration<Trial> {
    public void Configure(EntityTypeBuilder<Trial> builder) {
      builder.ToTable(nameof(Trial));
      builder.HasKey(t => t.TrialId);
      builder.HasMany(t => t.ShpfFiles)
        .WithOne(c => c.Trial)
        .OnDelete(DeleteBehavior.Cascade);
      builder.Navigation(t => t.ShpfFiles)
        .UsePropertyAccessMode(PropertyAccessMode.Field);
      builder.Navigation(t => t.Tags)
        .UsePropertyAccessMode(PropertyAccessMode.Field);
    }
  }
}
