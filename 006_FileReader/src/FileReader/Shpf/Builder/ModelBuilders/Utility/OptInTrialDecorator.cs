/*
 * Base decorator for IShpfTrialBuilder in which every setter and SetComponents pass the value
 * unchanged to DecoratedTrialBuilder. By default that inner builder is a BlankTrialBuilder, so a
 * plain instance drops everything. A subclass opts in to a value by overriding that member to
 * capture or process it. It can also override DecoratedTrialBuilder to forward the remaining
 * values to another builder.
 */
using Evrelix.FileReader.ReportLayout.Input;
using FileReader.Interface;
using FileReader.Other.Tags;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility.BlankBuilders;
using FileReader.Shpf.DataStream;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility;

/// <summary>
/// Serves as a base for all requested features to be built into an ShpfTrial. Add build features by
/// creating a new decorator that decorates this class EX: StopMarkerOptInDecorator : OptInTrialDecorator
/// </summary>
public class OptInTrialDecorator : IShpfTrialBuilder
{
    /// <summary>
    /// Each instance gets its own BlankTrialBuilder unless a subclass overrides this property.
    /// Every forwarding member reads the property again on each call.
    /// </summary>
    protected virtual IShpfTrialBuilder DecoratedTrialBuilder { get; } = new BlankTrialBuilder();

    public virtual ushort StartTriggerOffset
    {
        set { DecoratedTrialBuilder.StartTriggerOffset = value; }
    }

    public virtual ushort StopTriggerOffset
    {
        set { DecoratedTrialBuilder.StopTriggerOffset = value; }
    }

    public virtual bool IsStartTriggerEnabled
    {
        set { DecoratedTrialBuilder.IsStartTriggerEnabled = value; }
    }

    public virtual bool IsStopTriggerEnabled
    {
        set { DecoratedTrialBuilder.IsStopTriggerEnabled = value; }
    }

    public virtual DateTime RecordDate
    {
        set { DecoratedTrialBuilder.RecordDate = value; }
    }

    public virtual string Comments
    {
        set { DecoratedTrialBuilder.Comments = value; }
    }

    public virtual IDataStream DataStream
    {
        set { DecoratedTrialBuilder.DataStream = value; }
    }

    public virtual string Name
    {
        set { DecoratedTrialBuilder.Name = value; }
    }

    public virtual IEventMarkerFile EventMarkerFile
    {
        set { DecoratedTrialBuilder.EventMarkerFile = value; }
    }
    
    public virtual IMetricsTableFile MetricsTableFile
    {
        set { DecoratedTrialBuilder.MetricsTableFile = value; }
    }

    public virtual IPlotConfigurationFile PlotConfigurationFile
    {
        set { DecoratedTrialBuilder.PlotConfigurationFile = value; }
    }

    public virtual TagFile TagFile
    {
        set => DecoratedTrialBuilder.TagFile = value;
    }

    public virtual ReportInput ReportInputFile
    {
        set => DecoratedTrialBuilder.ReportInputFile = value;
    }

    /// <summary>
    /// Passes the same enumerable through without enumerating it, so any enumeration happens in the
    /// inner builder.
    /// </summary>
    public virtual void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components)
    {
        DecoratedTrialBuilder.SetComponents(components);
    }
}
