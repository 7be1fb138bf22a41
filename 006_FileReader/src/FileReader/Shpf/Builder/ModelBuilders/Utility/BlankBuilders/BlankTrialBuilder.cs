/*
 * Trial builder that accepts and discards every value, since each property has only an empty
 * setter and SetComponents ignores its argument. OptInTrialDecorator uses it as its default inner
 * builder, so any setting that no decorator overrides ends up here and is dropped.
 */
using Evrelix.FileReader.ReportLayout.Input;
using FileReader.Interface;
using FileReader.Other.Tags;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.DataStream;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility.BlankBuilders;

public class BlankTrialBuilder : IShpfTrialBuilder
{
    public ushort StartTriggerOffset { set { } }
    public ushort StopTriggerOffset { set { } }
    public bool IsStartTriggerEnabled { set { } }
    public bool IsStopTriggerEnabled { set { } }
    public DateTime RecordDate { set { } }
    public string Comments { set { } }
    public IDataStream DataStream { set { } }
    public string Name { set { } }
    public IEventMarkerFile EventMarkerFile { set { } }
    public IMetricsTableFile MetricsTableFile { set { } }
    public IPlotConfigurationFile PlotConfigurationFile { set { } }
    public ReportInput ReportInputFile { set { } }
    public TagFile TagFile { set { } }
    

    public void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components)
    {
    }
}
