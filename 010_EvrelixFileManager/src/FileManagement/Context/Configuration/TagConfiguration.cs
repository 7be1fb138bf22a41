/*
 * Maps Tag to its own table keyed by TagId. Tags and trials link many-to-many through a
 * TrialTagMap join table whose rows pair a TagId with a TrialId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class TagConfiguration : IEntityTypeConfiguration<Tag> {
    public void Configure(EntityTypeBuilder<Tag> builder) {
      builder.ToTable(nameof(Tag));
      builder.HasKey(t => t.TagId);
      // EF reads and writes Trials through its backing field.
      builder.Navigation(t => t.Trials)
        .UsePropertyAccessMode(PropertyAccessMode.Field);
      builder.HasMany(t => t.Trials)
        .WithMany(t => t.Tags)
        .UsingEntity<Dictionary<string, object>>(
          "TrialTagMap",
          r => r.HasOne<Trial>().WithMany().HasForeignKey("TrialId"),
          l => l.HasOne<Tag>().WithMany().HasForeignKey("TagId")
        );
    }
  }
}
