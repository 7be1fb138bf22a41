/*
 * Streams collection data into an shpf file through a ShpfWriter. OpenFile initializes the writer
 * with the injected file components and CloseFile cleans it up, so data events belong between the
 * two; SaveFile does nothing. Each batch first records start and stop trigger offsets, then is
 * parsed with offsets and added to the file.
 */
using SolmeLix.Events;
using EldaDex.API.Data;
using EldaDex.Events.DataReady;
using EldaDex.FileManagement.WritingContexts;
using FileReader.Interface;
using FileUtility;
using Microsoft.Extensions.Logging;

namespace EldaDex.FileManagement.Shpf;
internal class ShpfFileWritingContext : IShpfFileWritingContext, IHandleBridgeCollectionDataReady
{
    private const bool SHOULD_WRITE_TRANSFORM_DATA = true;
    private readonly ILogger<ShpfFileWritingContext> _logger;
    private readonly ShpfWriter _writer;
    private readonly IEnumerable<IFileComponent> _components;
    private static readonly DataReadyEventDataParser _dataParser = new();


    public ShpfFileWritingContext(ILogger<ShpfFileWritingContext> logger, ShpfWriter writer, IEnumerable<IFileComponent> components)
    {
        _logger = logger;

        // Writer and components are required and fail fast here; the logger is not checked.
        _writer = writer ?? throw new ArgumentNullException(nameof(writer));
        _components = components ?? throw new ArgumentNullException(nameof(components));
    }

    public void OpenFile()
    {
        _writer.Initialize(_components);
    }

    public void SaveFile() { }

    public void CloseFile() => _writer.CleanUp();

    public void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e)
    {
        // An empty batch is only logged and still goes through the trigger loop and the parse
        // below.
        if (e.Data.Length == 0)
            _logger.LogWarning("Received empty CollectionDataReady event.");

        foreach (var data in e.Data)
        {
            // An offset is written only when the file parameters enable that trigger; several
            // flagged frames in one batch give one writer call each, in frame order.
            if (data.IsStartFrame && _writer.FileParameters.IsStartTriggerEnabled)
            {
                _writer.SetStartTriggerOffset(data.StartTriggerOffset);
                _logger.LogInformation("Found start trigger, writing offset '{startTriggerOffset}' to shpf file", data.StartTriggerOffset);
            }

            if (data.IsStopFrame && _writer.FileParameters.IsStopTriggerEnabled)
            {
                _writer.SetStopTriggerOffset(data.StopTriggerOffset);
                _logger.LogInformation("Found stop trigger, writing offset '{stopTriggerOffset}' to shpf file", data.StopTriggerOffset);
            }
        }

        // A failure while parsing or writing is logged and the batch is lost, so the handler does
        // not throw for it.
        try
        {
            _writer.AddData(_dataParser.ParseWithOffsets(e.Data, SHOULD_WRITE_TRANSFORM_DATA));
        }
        catch (Exception err)
        {
            _logger.LogWarning(err, "Failed to write data to shpf file");
        }
    }

    public void Dispose()
    {
    }
}
