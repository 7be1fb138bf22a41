using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Models.FileData;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility.GuidBuilders;

/// <summary>
/// A component informer paired with the Guid it informs and its channels, each paired with its
/// own Guid, so informers of the same component can be matched.
/// </summary>
public class GuidComponentInformer
{
    private GuidComponentInformer(Guid guid, IShpfInformer<IShpfComponentBuilder> informer, IEnumerable<GuidChannelInformer> channels)
    {
        Guid = guid;
        Informer = informer;
        Channels = channels;
    }

    public Guid Guid { get; }
    public IShpfInformer<IShpfComponentBuilder> Informer { get; }
    public IEnumerable<GuidChannelInformer> Channels { get; }

    /// <summary>
    /// Runs the informer once to learn the component's Guid and channel informers.
    /// </summary>
    public static IEnumerable<GuidComponentInformer> MakeGuidComponent(IShpfInformer<IShpfComponentBuilder> informer)
    {
        var builder = informer.InformationTransfer(new GuidCapturingComponentBuilder());
        yield return new GuidComponentInformer(
            builder.ComponentData.Guid,
            informer,
            builder.ChannelInformers.SelectMany(GuidChannelInformer.MakeGuidChannel).ToList());
    }

    private class GuidCapturingComponentBuilder : OptInComponentDecorator
    {
        public ShpfComponentData.ShpfComponentDataBuilder ComponentData { get; } = new();
        public List<IShpfInformer<IShpfChannelBuilder>> ChannelInformers { get; private set; } = [];
        protected override IShpfComponentBuilder DecoratedComponentBuilder => ComponentData;

        public override void SetChannelBuilders(IEnumerable<IShpfInformer<IShpfChannelBuilder>> channelBuilders)
        {
            ChannelInformers = channelBuilders.ToList();
        }
    }
}
