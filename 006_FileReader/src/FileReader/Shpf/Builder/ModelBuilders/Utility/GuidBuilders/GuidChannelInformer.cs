using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Models;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility.GuidBuilders;

/// <summary>
/// A channel informer paired with the Guid it informs.
/// </summary>
public class GuidChannelInformer
{
    private GuidChannelInformer(Guid guid, IShpfInformer<IShpfChannelBuilder> informer)
    {
        Guid = guid;
        Informer = informer;
    }

    public Guid Guid { get; }
    public IShpfInformer<IShpfChannelBuilder> Informer { get; }

    /// <summary>
    /// Runs the informer once to learn the channel's Guid.
    /// </summary>
    public static IEnumerable<GuidChannelInformer> MakeGuidChannel(IShpfInformer<IShpfChannelBuilder> informer)
    {
        var builder = informer.InformationTransfer(new ShpfChannel.ShpfChannelBuilder());
        yield return new GuidChannelInformer(builder.Guid, informer);
    }
}
