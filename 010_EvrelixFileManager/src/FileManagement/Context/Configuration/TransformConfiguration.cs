/*
 * Maps Transform to its own table keyed by TransformId. Each transform has parameters, produced
 * output channels, and input channels that it shares with other transforms through a join table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class TransformConfiguration : IEntityTypeConfiguration<Transform> {
    public void Configure(EntityTypeBuilder<Transform> builder) {
      builder.ToTable(nameof(Transform));
      builder.HasKey(t => t.TransformId);
      // This is the same relationship as Channel.SourceTransform, seen from this side; its shadow
      // key SourceTransformId is named in the channel mapping.
      builder.HasMany(t => t.OutputChannels)
        .WithOne(c => c.SourceTransform);
      // Parameters and OutputChannels are read and written through their backing fields.
      builder.Navigation(t => t.Parameters)
        .UsePropertyAccessMode(PropertyAccessMode.Field);
      builder.Navigation(t => t.OutputChannels)
        .UsePropertyAccessMode(PropertyAccessMode.Field);
      // A channel can feed many transforms, and a transform can read many channels. Each
      // TransformInputChannelMap row pairs an InputChannelId with a TransformId.
      builder.HasMany(t => t.InputChannels)
        .WithMany(c => c.DependentTransforms)
        .UsingEntity<Dictionary<string, object>>(
          "TransformInputChannelMap",
          r => r.HasOne<Channel>().WithMany().HasForeignKey("InputChannelId"),
          l => l.HasOne<Transform>().WithMany().HasForeignKey("TransformId")
        );
    }
  }
}
