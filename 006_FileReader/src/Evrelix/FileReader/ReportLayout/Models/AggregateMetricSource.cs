/*
 * Describes a metric source that combines several placeholder channels under one name and color,
 * tagged with the Aggregate discriminator. The Color overload converts through ToArgb and chains
 * to the int constructor, so both forms store the same packed ARGB integer.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    using System.Drawing;

    public class AggregateMetricSource : IMetricSource
    {
        public AggregateMetricSource(
            Guid id,
            List<Guid> placeholderChannelIds,
            Color color,
            string name)
            : this(id, placeholderChannelIds, color.ToArgb(), name)
        {
        }

        public int Version { get; } = 1;

        public AggregateMetricSource(Guid id, List<Guid> placeholderChannelIds, int color, string name)
        {
            Id = id;
            PlaceholderChannelIds = placeholderChannelIds;
            Color = color;
            Name = name;
        }

        public MetricSourceType Discriminator { get; } = MetricSourceType.Aggregate;

        public Guid Id { get; }

        public string Name { get; }

        public List<Guid> PlaceholderChannelIds { get; }

        public int Color { get; }
    }

}
