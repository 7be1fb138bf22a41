/*
 * Maps TransformParameter to its own table keyed by ParameterId. Each parameter must belong to a
 * Transform. No delete behavior is set here, so EF's default for a required relationship applies.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Evrelix.FileManager.FileManagement.Model;

namespace Evrelix.FileManager.FileManagement.Context.Configuration {
  internal class TransformParameterConfiguration : IEntityTypeConfiguration<TransformParameter> {
    public void Configure(EntityTypeBuilder<TransformParameter> builder) {
      builder.ToTable(nameof(TransformParameter));
      builder.HasKey(t => t.ParameterId);
      builder.HasOne(t => t.Transform)
        .WithMany(t => t.Parameters);
      builder.Navigation(t => t.Transform)
        .IsRequired();
    }
  }
}
