/*
 * Applies RMS and RMS-then-normalize results to the trial held in a StaticReviewTrialStorage. Both
 * public methods first run RMS through StaticTransformProcessor with an 80 percent window overlap.
 * The normalize path then writes that RMS output to a temporary SHPF file and reads it back as a
 * separate trial. It normalizes all of that trial's channels and combines the two outputs with
 * TransitiveOutputMap before adding the result to storage.
 */
using Evrelix.FileManager.Reader;
using EldaDex.FileManagement.Shpf;
using EldaDex.FileManagement.WritingContexts;
using EldaDex.Models;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.DataStream;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileUtility;
using FileUtility.File_Writers;

namespace EldaDex.API.Transforms;
public class TrialMultiStaticTransformProcessor
{
    private StaticReviewTrialStorage _trialStorage;

    public TrialMultiStaticTransformProcessor(StaticReviewTrialStorage trialStorage)
    {
        _trialStorage = trialStorage;
    }

    private TrialTransformOutput RunRms(List<Guid> channels, double rmsWindowSize, double overlapPercentage = 80)
    {
        var trial = _trialStorage.Trial;
        // Turns the overlap percentage into the overlap time passed on: 0.25 s at 80 percent gives
        // 0.25 * 20 / 100 = 0.05 s.
        var overlapTime = rmsWindowSize * (100 - overlapPercentage) / 100;

        var processor = new StaticTransformProcessor(trial);

        return processor.RunRms(channels, rmsWindowSize, overlapTime);
    }

    public void RunRmsAndApplyToTrial(List<Guid> channels, 
        double rmsWindowSize = 0.25 /* in seconds */) 
    {
        var result = RunRms(channels, rmsWindowSize);
        _trialStorage.AddShpf(result);
    }

    public void RunNormalizationAndApplyToTrial(List<Guid> channels, 
        double rmsWindowSize = 0.25,
        bool rangeSelection = false,
        double startTime = 0,
        double endTime = 0,
        double? peakValue = null)
    {
        var res = RunRms(channels, rmsWindowSize);
        var tempPath = Path.Combine(Path.GetTempPath(), "TempRms.shpf");

        MasterBridgeTrial? tempTrial = null;
        try
        {
            // NormalizeRms takes min-max from a trial's data stream, so the RMS frames are written
            // out and reloaded as a trial of their own.
            TrialDirectoryData.GenerateShpf(tempPath, new ShpfFileParameters(), res.Frames, res.Components, 0, 0);

            var builder = BuilderUtility.InformationTransfer<IShpfTrialBuilder, MasterBridgeTrial.TrialBuilder>(
                new EvrelixFileReader(tempPath, true).FileInformer.First<IShpfInformer<IShpfTrialBuilder>>(),
                new MasterBridgeTrial.TrialBuilder());
            tempTrial = builder.Build();

            var processor = new StaticTransformProcessor(tempTrial);

            var normOut =  processor.NormalizeRms(
                tempTrial.Components.SelectMany(comp => comp.Channels).Select(chan => chan.Guid).ToList(),
                rangeSelection,
                startTime,
                endTime,
                peakValue);

            // The normalized output is combined with the RMS output before it is stored, so only
            // one result is added.
            _trialStorage.AddShpf(res.TransitiveOutputMap(normOut));
        }
        catch(Exception ex)
        {
            // Any failure is rethrown wrapped, with the original as the inner exception; the
            // finally block still runs.
            throw new Exception("Error generating transform using intermediate file", ex);
        }
        finally
        {
            // Runs on success and failure alike; the temporary trial is disposed before its file
            // is deleted.
            tempTrial?.Dispose();
            if (File.Exists(tempPath))
                File.Delete(tempPath);
        }
    }
}
