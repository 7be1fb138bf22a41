using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility;

/// <summary>
/// Serves as a base for all requested features to be built into a component; a subclass names the
/// builder it decorates and overrides only the settings it wants to intercept.
/// </summary>
public abstract class OptInComponentDecorator : IShpfComponentBuilder
{
    protected abstract IShpfComponentBuilder DecoratedComponentBuilder { get; }

    public virtual void SetChannelBuilders(IEnumerable<IShpfInformer<IShpfChannelBuilder>> channelBuilders)
    {
        DecoratedComponentBuilder.SetChannelBuilders(channelBuilders);
    }

    public virtual Guid Guid
    {
        set { DecoratedComponentBuilder.Guid = value; }
    }

    public virtual int SensorId
    {
        set { DecoratedComponentBuilder.SensorId = value; }
    }

    public virtual int Type
    {
        set { DecoratedComponentBuilder.Type = value; }
    }

    public virtual int ModeId
    {
        set { DecoratedComponentBuilder.ModeId = value; }
    }

    public virtual int SensorNumber
    {
        set { DecoratedComponentBuilder.SensorNumber = value; }
    }

    public virtual ComponentSource Source
    {
        set { DecoratedComponentBuilder.Source = value; }
    }

    public virtual byte DIOSettings
    {
        set { DecoratedComponentBuilder.DIOSettings = value; }
    }

    public virtual string Name
    {
        set { DecoratedComponentBuilder.Name = value; }
    }

    public virtual string Firmware
    {
        set { DecoratedComponentBuilder.Firmware = value; }
    }
}
