/*
 * Describes a metric source built from two placeholder channels and a ComparisonType, tagged with
 * the Comparison discriminator. The Color overload stores color.ToArgb(), so an opaque red passed
 * as a Color is kept as the int -65536, the same as passing -65536 to the int constructor.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    using Evrelix.FileReader.ReportLayout.Enums;
    using System.Drawing;

    public class ComparisonMetricSource : IMetricSource
    {
        public ComparisonMetricSource(Guid id, Guid firstPlaceholderChannelId, Guid secondPlaceholderChannelId, Color color, ComparisonType comparisonType)
            : this(id, firstPlaceholderChannelId, secondPlaceholderChannelId, color.ToArgb(), comparisonType)
        {
        }

        public int Version { get; } = 1;

        public MetricSourceType Discriminator { get; } = MetricSourceType.Comparison;

        public ComparisonMetricSource(Guid id, Guid firstPlaceholderChannelId, Guid secondPlaceholderChannelId, int color, ComparisonType comparisonType)
        {
            Id = id;
            // The first and second channel ids are stored in argument order and never swapped.
            FirstPlaceholderChannelId = firstPlaceholderChannelId;
            SecondPlaceholderChannelId = secondPlaceholderChannelId;
            Color = color;
            ComparisonType = comparisonType;
        }

        public Guid Id { get; }

        public Guid FirstPlaceholderChannelId { get; }

        public Guid SecondPlaceholderChannelId { get; }

        public int Color { get; }

        public ComparisonType ComparisonType { get; }
    }

}
