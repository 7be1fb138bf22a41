using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility;

/// <summary>
/// Serves as a base for all requested features to be built into a Shpf file; a subclass names the
/// builder it decorates and overrides only the settings it wants to intercept.
/// </summary>
public abstract class OptInFileDecorator : IShpfFileBuilder
{
    protected abstract IShpfFileBuilder DecoratedShpfMetaDataBuidler { get; }

    public virtual ProcessorType ProcessorType
    {
        set { DecoratedShpfMetaDataBuidler.ProcessorType = value; }
    }

    public virtual EvrelixApplication Software
    {
        set { DecoratedShpfMetaDataBuidler.Software = value; }
    }

    public virtual long SoftwareVersion
    {
        set { DecoratedShpfMetaDataBuidler.SoftwareVersion = value; }
    }

    public virtual long ShpfVersion
    {
        set { DecoratedShpfMetaDataBuidler.ShpfVersion = value; }
    }

    public virtual void SetTrial(IShpfInformer<IShpfTrialBuilder> trial)
    {
        DecoratedShpfMetaDataBuidler.SetTrial(trial);
    }
}
