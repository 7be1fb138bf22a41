using FileReader.Interface;
using FileReader.Other.Tags;
using FileReader.Shpf.DataStream;
using Evrelix.FileReader.ReportLayout.Input;

namespace FileReader.Shpf.Builder.Interfaces;
/// <summary>
/// Builder informer, used to "Build" a Trial and pass it back to a File Builder.
/// </summary>
public interface IShpfTrialBuilder
{
    /// <summary>
    /// Informer which passes a list of Component builders to this builder.
    /// </summary>
    void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components);
    /// <summary>
    /// Sets the name of the trial.
    /// </summary>
    string Name { set; }

    /// <summary>
    /// Sets how long the variables "part of" the trigger are allowed to wait before being sent. This is 0 if Start Trigger is disabled.
    /// </summary>
    ushort StartTriggerOffset { set; }

    /// <summary>
    /// Sets how long the variables "part of" the trigger are allowed to wait before being sent. This is 0 if Stop Trigger is disabled.
    /// </summary>
    ushort StopTriggerOffset { set; }

    /// <summary>
    /// Sets whether Start Trigger is enabled for this trial.
    /// </summary>
    bool IsStartTriggerEnabled { set; }

    /// <summary>
    /// Sets whether Stop Trigger is enabled for this trial.
    /// </summary>
    bool IsStopTriggerEnabled { set; }

    /// <summary>
    /// Sets the Date that this trial was recorded.
    /// </summary>
    DateTime RecordDate { set; }

    /// <summary>
    /// Sets the comments for this trial. Can be anything, it's whatever the developer wants to put in here.
    /// </summary>
    string Comments { set; }

    /// <summary>
    /// Sets the Output <see cref="IDataStream"/> which streams all of the channels read from this trial.
    /// </summary>
    IDataStream DataStream { set; }
    
    /// <summary>
    /// Sets the <see cref="EventMarkerFile"/> of this trial
    /// </summary>
    IEventMarkerFile EventMarkerFile { set; }
	
	/// <summary>
	/// Sets the <see cref="MetricsTableFile"/> of this trial
	/// </summary>
	IMetricsTableFile MetricsTableFile { set; }

	/// <summary>
	/// Sets the <see cref="PlotConfigurationFile"/> of this trial
	/// </summary>
	IPlotConfigurationFile PlotConfigurationFile { set; }
    
    /// <summary>
    /// Sets the <see cref="ReportLayoutFile"/> of this trial
    /// </summary>
    ReportInput ReportInputFile { set; }
    
    /// <summary>
    /// Sets the <see cref="TagFile"/> of this trial
    /// </summary>
    TagFile? TagFile { set; }
}
