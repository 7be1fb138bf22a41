/*
 * Maps Component to its own table keyed by ComponentId. Each component requires a ShpfFile, and
 * deleting a component deletes its Channels. Components also link to each other many-to-many, as
 * parents and children, through a join table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class ComponentConfiguration : IEntityTypeConfiguration<Component> {
    public void Configure(EntityTypeBuilder<Component> builder) {
      builder.ToTable(nameof(Component));
      builder.HasKey(c => c.ComponentId);
      builder.Navigation(c => c.ShpfFile)
        .IsRequired();
      builder.HasMany(c => c.Channels)
        .WithOne(c => c.Component)
        .OnDelete(DeleteBehavior.Cascade);
      var componentMap = builder.HasMany(c => c.ParentComponents)
        .WithMany(c => c.ChildComponents);
      // Both foreign keys point to Component, so only the column names ParentComponentId and
      // ChildComponentId tell the two ends of a row apart.
      componentMap.UsingEntity<Dictionary<string, object>>(
          "ParentChildComponentMap",
          r => r.HasOne<Component>().WithMany().HasForeignKey("ParentComponentId"),
          l => l.HasOne<Component>().WithMany().HasForeignKey("ChildComponentId")
        );
      // Only the left navigation, ParentComponents, is switched to field access here.
      componentMap.LeftNavigation.SetPropertyAccessMode(PropertyAccessMode.Field);
    }
  }
}
