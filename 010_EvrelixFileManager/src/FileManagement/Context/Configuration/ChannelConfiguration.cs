/*
 * Maps Channel to its own table keyed by ChannelId. Each channel must belong to a Component and to
 * a ShpfFile, and deleting either one deletes its channels. A channel may also point to a
 * Transform that produces it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class ChannelConfiguration : IEntityTypeConfiguration<Channel> {
    public void Configure(EntityTypeBuilder<Channel> builder) {
      builder.ToTable(nameof(Channel));
      builder.HasKey(c => c.ChannelId);
      builder.HasOne(c => c.Component)
        .WithMany(c => c.Channels)
        .OnDelete(DeleteBehavior.Cascade);
      builder.Navigation(c => c.Component)
        .IsRequired();
      builder.HasOne(c => c.ShpfFile)
        .WithMany(s => s.Channels)
        .OnDelete(DeleteBehavior.Cascade);
      builder.Navigation(c => c.ShpfFile)
        .IsRequired();
      // The foreign key here is a shadow property named SourceTransformId, and no delete behavior
      // is set on this link.
      builder.HasOne(c => c.SourceTransform)
        .WithMany(c => c.OutputChannels)
        .HasForeignKey("SourceTransformId");
      // EF reads and writes DependentTransforms through its backing field instead of the property.
      builder.Navigation(c => c.DependentTransforms)
        .UsePropertyAccessMode(PropertyAccessMode.Field);
    }
  }
}
