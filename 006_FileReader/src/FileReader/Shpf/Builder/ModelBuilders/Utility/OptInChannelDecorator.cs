/*
 * Forwards each channel setting to the builder a subclass names, so a subclass overrides only the
 * setters it wants to intercept and every other setting passes through unchanged.
 */
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility;

/// <summary>
/// Serves as a base for all requested features to be built into a channel; a subclass names the
/// builder it decorates and overrides only the settings it wants to intercept.
/// </summary>
public abstract class OptInChannelDecorator : IShpfChannelBuilder
{
    /// <summary>
    /// Read on every set rather than stored, so a subclass may return a different builder over
    /// time; it has to be non-null before the first setting arrives, or the forwarding setter
    /// throws.
    /// </summary>
    protected abstract IShpfChannelBuilder DecoratedChannelBuilder { get; }

    /// <summary>
    /// Properties are set-only: values pass through to the decorated builder and cannot be read
    /// back through this type, so an override that needs a value must keep it itself before or
    /// instead of forwarding.
    /// </summary>
    public virtual Guid Guid { set { DecoratedChannelBuilder.Guid = value; } }
    public virtual ChannelOrigin Origin { set { DecoratedChannelBuilder.Origin = value; } }
    public virtual byte LocalChannelNumber { set { DecoratedChannelBuilder.LocalChannelNumber = value; } }
    public virtual ChannelType ChannelType { set { DecoratedChannelBuilder.ChannelType = value; } }
    public virtual double InitialOffset { set { DecoratedChannelBuilder.InitialOffset = value; } }
    public virtual ChannelTiming ChannelTiming { set { DecoratedChannelBuilder.ChannelTiming = value; } }
    public virtual Unit Units { set { DecoratedChannelBuilder.Units = value; } }
    public virtual double RangeMin { set { DecoratedChannelBuilder.RangeMin = value; } }
    public virtual double RangeMax { set { DecoratedChannelBuilder.RangeMax = value; } }
    public virtual double SampleRate { set { DecoratedChannelBuilder.SampleRate = value; } }
    public virtual bool DisplayChannel { set { DecoratedChannelBuilder.DisplayChannel = value; } }
    public virtual bool LogThisChannel { set { DecoratedChannelBuilder.LogThisChannel = value; } }
    public virtual int SamplesPerFrame { set { DecoratedChannelBuilder.SamplesPerFrame = value; } }
    public virtual string Name { set { DecoratedChannelBuilder.Name = value; } }
    public virtual string InternalName { set { DecoratedChannelBuilder.InternalName = value; } }
}
