/*
 * Carries the header settings for an shpf file and drives the writing of one trial. WriteTrial
 * first copies the frame concatenation length, record date and trigger flags from the trial into
 * this object. It then creates a ShpfWriter that receives this object. GenerateShpf feeds that
 * writer in a fixed order: components, optional trigger offsets, data chunks, then clean-up.
 */
using FileReader.Interface;
using FileReader.Shpf;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace FileUtility.File_Writers
{
    public class ShpfFileParameters
    {
        /// <summary>
        /// The shpf file's version number format: mmmm.ffff
        /// </summary>
        public long SoftwareVersion { get; set; } = 1;
        public bool IsStartTriggerEnabled { get; set; } = false;
        public bool IsStopTriggerEnabled { get; set; } = false;
        /// <summary>
        /// The number of frames that make up a single data variable
        /// </summary>
        public int FrameConcatenationLength { get; set; } = 1;
        /// <summary>
        /// Takes the time of construction until GiveTrialInfo replaces it with the trial's own
        /// date.
        /// </summary>
        public DateTime RecordDate { get; set; } = DateTime.Now;
        public EvrelixApplication Software { get; set; }
        public ProcessorType ProcessorType { get; set; }
        public ShpfFileParameters() { }
        public ShpfFileParameters(EvrelixApplication software, long softwareVersion, ProcessorType processorType = ProcessorType.Nucleus)
        {
            Software = software;
            SoftwareVersion = softwareVersion;
            ProcessorType = processorType;
        }
        /// <summary>
        /// Chains to the three-argument constructor first, so software, version and processor type
        /// are set before the trigger flags.
        /// </summary>
        public ShpfFileParameters(
            EvrelixApplication software, 
            long softwareVersion, 
            bool isStartTriggerEnabled = false,
            bool isStopTriggerEnabled = false,
            ProcessorType processorType = ProcessorType.Nucleus) 
            : this(software, softwareVersion, processorType)
        {
            IsStartTriggerEnabled = isStartTriggerEnabled;
            IsStopTriggerEnabled = isStopTriggerEnabled;
        }
        public ShpfFileParameters(
            EvrelixApplication software, 
            long softwareVersion, 
            IFileTrial file,
            ProcessorType processorType = ProcessorType.Nucleus) 
            : this(software, softwareVersion, processorType)
        {
            GiveTrialInfo(file);
        }
        /// <summary>
        /// Overwrites these four values from the trial and returns this instance, which lets the
        /// trial-taking constructor and WriteTrial share it.
        /// </summary>
        public ShpfFileParameters GiveTrialInfo(IFileTrial file)
        {
            FrameConcatenationLength = file.DataStream.FrameConcatenationLength;
            RecordDate = file.RecordDate;
            IsStartTriggerEnabled = file.IsStartTriggerEnabled;
            IsStopTriggerEnabled = file.IsStopTriggerEnabled;
            return this;
        }
        /// <summary>
        /// GiveTrialInfo runs again here, so the trigger flags, date and concatenation length
        /// always come from the trial being written, whatever was set before.
        /// </summary>
        public void WriteTrial(IFileTrial file, IFileWritingStream stream, Action<string> logger)
        {
            GiveTrialInfo(file);
            var writer = new ShpfWriter(logger, stream, this);
            // AsEnumerableChunks receives the trial's channel guids as a set, so each channel
            // appears once, and 1000 as its chunk argument.
            GenerateShpf(
                writer,
                file.DataStream.AsEnumerableChunks(file.GetChannelGuids().ToHashSet(), 1000),
                file.FileComponents,
                file.StartTriggerOffset,
                file.StopTriggerOffset);
        }
        public void GenerateShpf(ShpfWriter writer,
            IEnumerable<Dictionary<Guid, (ushort subFramesInDataframe, List<double> data)>[]> frames,
            IEnumerable<IFileComponent> comps,
            ushort startOffset = 0,
            ushort stopOffset = 0)
        {
            // Components reach the writer before any data. An offset is passed only when its
            // trigger flag is on, so the offset for a disabled trigger is ignored. CleanUp is
            // reached only if every AddData call returns normally.
            writer.Initialize(comps);
            if (IsStartTriggerEnabled)
                writer.SetStartTriggerOffset(startOffset);
            if (IsStopTriggerEnabled)
                writer.SetStopTriggerOffset(stopOffset);
            foreach (var chunk in frames)
                writer.AddData(chunk);
            writer.CleanUp();
        }
        /// <summary>
        /// This overload sends the writer's log messages to Trace.
        /// </summary>
        public void WriteTrial(IFileTrial file, IFileWritingStream stream)
        {
            WriteTrial(file, stream, m => Trace.WriteLine(m));
        }
    }
}
