using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Utility.DataConverters;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility;

/// <summary>
/// Helpers shared by the builders and the models they build.
/// </summary>
public static class BuilderUtility
{
    /// <summary>
    /// Has the informer fill the given builder and hands the same builder back, so a call can be
    /// followed by the builder's Build.
    /// </summary>
    public static TConcrete InformationTransfer<TBuilder, TConcrete>(this IShpfInformer<TBuilder> informer, TConcrete builder)
        where TConcrete : TBuilder
    {
        informer.Inform(builder);
        return builder;
    }

    /// <summary>
    /// Reads every concatenated frame of the trial's data stream, all channels included.
    /// </summary>
    public static Dictionary<Guid, (ushort type, List<double> samples)>[] ReadAllFrames(IFileTrial trial)
    {
        return trial.DataStream.GetData(0, trial.DataStream.TotalNumConcatenatedFrames);
    }

    /// <summary>
    /// The time of every sample of the channel, in frame order, with the trial's trigger offsets
    /// applied.
    /// </summary>
    public static List<double> GetChannelTimeSeries(IFileTrial trial, string guid)
    {
        return GetChannelXyData(trial, guid)
            .SelectMany(frame => frame)
            .Select(point => point.Time)
            .ToList();
    }

    /// <summary>
    /// The (time, value) pairs of the channel, one list per concatenated frame.
    /// </summary>
    public static List<(double Time, double Value)>[] GetChannelXyData(IFileTrial trial, string guid)
    {
        return new ShpfDataYTConverter(trial).GetChannelYTData(Guid.Parse(guid));
    }
}
