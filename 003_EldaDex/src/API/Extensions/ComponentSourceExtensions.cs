namespace EldaDex.API.Extensions
{
    internal static class ComponentSourceExtensions
    {
        public static FileReader.Shpf.Enums.ChannelOrigin GetChannelOrigin(
            this FileReader.Shpf.Enums.ComponentSource source)
        {
            return source switch
            {
                FileReader.Shpf.Enums.ComponentSource.trignoRf => FileReader.Shpf.Enums.ChannelOrigin.trignoRf,
                FileReader.Shpf.Enums.ComponentSource.trignoLink => FileReader.Shpf.Enums.ChannelOrigin.trignoLink,
                FileReader.Shpf.Enums.ComponentSource.aTives => FileReader.Shpf.Enums.ChannelOrigin.aTives,
                FileReader.Shpf.Enums.ComponentSource.simulated => FileReader.Shpf.Enums.ChannelOrigin.simulated,
                _ => FileReader.Shpf.Enums.ChannelOrigin.unknown
            };
        }
    }
}
