/*
 * Maps each component source value to the channel origin of the same name. Rf, Link, Composite and
 * Simulated carry straight across, and any other source value, including an undefined cast number,
 * yields Unknown rather than throwing.
 */
namespace EldaDex.API.Extensions
{
    internal static class ComponentSourceExtensions
    {
        public static FileReader.Shpf.Enums.ChannelOrigin GetChannelOrigin(
            this FileReader.Shpf.Enums.ComponentSource source)
        {
            return source switch
            {
                FileReader.Shpf.Enums.ComponentSource.Rf => FileReader.Shpf.Enums.ChannelOrigin.Rf,
                FileReader.Shpf.Enums.ComponentSource.Link => FileReader.Shpf.Enums.ChannelOrigin.Link,
                FileReader.Shpf.Enums.ComponentSource.Composite => FileReader.Shpf.Enums.ChannelOrigin.Composite,
                FileReader.Shpf.Enums.ComponentSource.Simulated => FileReader.Shpf.Enums.ChannelOrigin.Simulated,
                _ => FileReader.Shpf.Enums.ChannelOrigin.Unknown
            };
        }
    }
}
