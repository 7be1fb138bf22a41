/*
 * Extension methods that flatten a trial's components into one sequence of channels and turn those
 * channels into a sequence of their Guids.
 */
namespace FileReader.Interface
{
    public static class IFileTrialExtensions
    {
        public static IEnumerable<Guid> GetChannelGuids(this IFileTrial trial)
        {
            return ConvertToGuids(GetChannels(trial));
        }

        public static IEnumerable<IFileChannel> GetChannels(this IFileTrial trial)
        {
            // Channels come out in component order, and duplicates across components are kept.
            return trial.FileComponents.SelectMany(comp => comp.FileChannels);
        }

        public static IEnumerable<Guid> ConvertToGuids(this IEnumerable<IFileChannel> channels)
        {
            return channels.Select(channel => channel.Guid);
        }
    }
}
