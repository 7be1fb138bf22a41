/*
 * Maps ShpfFile to its own table keyed by ShpfFileId. Each file must belong to a Trial and is
 * deleted with it. Deleting a file deletes its Components, which in turn delete their Channels.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class ShpfFileConfiguration : IEntityTypeConfiguration<ShpfFile> {
    public void Configure(EntityTypeBuilder<ShpfFile> builder) {
      builder.ToTable(nameof(ShpfFile));
      builder.HasKey(f => f.ShpfFileId);
      builder.HasMany(f => f.Components)
        .WithOne(c => c.ShpfFile)
        .OnDelete(DeleteBehavior.Cascade);
      builder.HasOne(f => f.Trial)
        .WithMany(t => t.ShpfFiles)
        .OnDelete(DeleteBehavior.Cascade);
      builder.Navigation(f => f.Trial)
        .IsRequired();
    }
  }
}
