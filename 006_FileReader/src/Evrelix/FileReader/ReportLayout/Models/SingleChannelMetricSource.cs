/*
 * Describes a metric source bound to one placeholder channel, with its own Guid and a color. The
 * Color overload stores color.ToArgb() through the int constructor, so Color and int inputs end up
 * in the same packed ARGB form.
 */
namespace Evrelix.FileReader.ReportLayout.Models
{
    using System.Drawing;

    public class SingleChannelMetricSource : IMetricSource
    {
        public SingleChannelMetricSource(Guid id, Guid placeholderChannelId, Color color)
            : this(id, placeholderChannelId, color.ToArgb())
        {
        }

        public int Version { get; } = 1;

        public SingleChannelMetricSource(Guid id, Guid placeholderChannelId, int color)
        {
            Id = id;
            PlaceholderChannelId = placeholderChannelId;
            Color = color;
        }

        public MetricSourceType Discriminator { get; }

        public Guid Id { get; }

        public Guid PlaceholderChannelId { get; }

        public int Color { get; }
    }

}
