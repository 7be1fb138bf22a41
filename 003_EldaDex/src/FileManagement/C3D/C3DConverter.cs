/*
 * Writes a trial to a C3D file. C3dConverter builds C3DFileParameters from the trial and its event
 * markers, then constructs a C3DWriter with a debug-log callback, the target path and those
 * parameters; the writer object is not kept. C3DFileParameters computes the return sample rate
 * from the trial's components and frame concatenation length.
 */
using Evrelix.FileUtility.File_Writers.Interface;
using Evrelix.FileUtility.File_Writers.Utility;
using EldaDex.Extensions;
using FileReader.Interface;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;
using FileReader.Shpf.Models;
using FileUtility;
using System.Collections.Generic;
using static FileUtility.C3DWriter;

namespace EldaDex.FileManagement.C3D
{
    public class C3dConverter
    {
        internal C3dConverter()
        {
        }

        public bool WriteFromTrial(Models.MasterBridgeTrial trial, string c3dPath)
        {
            var fileparams = new C3DFileParameters(trial, trial.EventMarkerFile.EventMarkers);
            
            new C3DWriter(m => EldaDex.Utility.DebugLog.Write(m), c3dPath, fileparams);
            
            // Returns true whenever the C3DWriter constructor returns; no other result is checked.
            return true;
        }

    }

    public class C3DFileParameters : IC3DFileParameters
    {
        public C3DFileParameters(IFileTrial trial, IEnumerable<IFileEventMarker> eventMarkers)
        {
            // The rate is fixed at construction, so later changes to the trial's components are
            // not reflected.
            ReturnSampleRate = SampleRateAnalyzer.GetReturnSampleRate(trial.FileComponents, trial.DataStream.FrameConcatenationLength, null);
            EventMarkers = eventMarkers;
            Trial = trial;
        }

        public double ReturnSampleRate { get; }

        public IEnumerable<IFileEventMarker> EventMarkers { get; }

        public IFileTrial Trial { get; }
    }
}
