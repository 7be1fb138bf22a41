using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
namespace FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;

/// <summary>
/// Informs a trial builder from any file trial: its shpf values, components and data stream. The
/// side files are not part of a file trial and are left to the caller.
/// </summary>
public class FileTrialShpfWrapper : IShpfInformer<IShpfTrialBuilder>
{
    private readonly IFileTrial _trial;

    public FileTrialShpfWrapper(IFileTrial trial)
    {
        _trial = trial;
    }

    public void Inform(IShpfTrialBuilder value)
    {
        value.StartTriggerOffset = _trial.StartTriggerOffset;
        value.StopTriggerOffset = _trial.StopTriggerOffset;
        value.IsStartTriggerEnabled = _trial.IsStartTriggerEnabled;
        value.IsStopTriggerEnabled = _trial.IsStopTriggerEnabled;
        value.RecordDate = _trial.RecordDate;
        value.SetComponents(_trial.FileComponents.Select(component => new FileComponentWrapper(component)));
        value.DataStream = _trial.DataStream;
    }
}
