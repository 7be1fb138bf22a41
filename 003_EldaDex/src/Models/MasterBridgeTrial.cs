/*
 * Represents one recorded trial assembled from SHPF data. It holds the components, the immutable
 * ShpfTrialData, and side files for event markers, metrics, plot configuration, tags and report
 * input. Most properties read straight through to ShpfTrialData or to its DataStream. TrialBuilder
 * collects values pushed through its setters and its decorated ShpfFileDataBuilder, then Build
 * creates the trial. Inform pushes a trial back into any IShpfTrialBuilder, so a trial can be
 * copied through a builder. Disposing the trial disposes its DataStream.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evrelix.FileReader.ReportLayout.Input;
using FileReader.Interface;
using FileReader.Other.Tags;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Models.FileData;

namespace EldaDex.Models
{

    public class MasterBridgeTrial : IDisposable, IFileTrial, IShpfInformer<IShpfTrialBuilder>
    {
        private bool _disposedValue;
        private ShpfTrialData _shpfTrialData;
        /// <summary>
        /// This is a public mutable field, so Inform copies whatever value it holds at the time of
        /// the call.
        /// </summary>
        public string Comments;

        public IReadOnlyList<MasterBridgeComponent> Components { get; }
        public IEnumerable<IFileComponent> FileComponents => Components;
        public bool IsStartTriggerEnabled => _shpfTrialData.IsStartTriggerEnabled;
        public bool IsStopTriggerEnabled => _shpfTrialData.IsStopTriggerEnabled;
        public DateTime RecordDate => _shpfTrialData.RecordDate;
        public int TotalNumFrames => DataStream.TotalNumFrames;
        public int TotalNumConcatenatedFrames => DataStream.TotalNumConcatenatedFrames;
        public int FrameConcatenationLength => DataStream.FrameConcatenationLength;
        public ushort StartTriggerOffset => _shpfTrialData.StartTriggerOffset;
        public ushort StopTriggerOffset => _shpfTrialData.StopTriggerOffset;
        public double CollectionLength => _shpfTrialData.CollectionLength;
        /// <summary>
        /// Alias that returns the same value as CollectionLength.
        /// </summary>
        public double CollectionTime => CollectionLength;
        public IDataStream DataStream => _shpfTrialData.DataStream;

        private MasterBridgeTrial(List<MasterBridgeComponent> masterBridgeComponents
                                , ShpfTrialData shpfTrialData
                                , string comments
                                , string name
                                , MasterBridgeEventMarkerFile eventmarkerFile
                                , MasterBridgeMetricsTableFile metricsTable
                                , IPlotConfigurationFile? plotConfigurationFile
                                , ReportInput reportInput
                                , TagFile tags)
        {
            Components = masterBridgeComponents;
            _shpfTrialData = shpfTrialData;
            Comments = comments;
            TrialName = name;
            // Every channel Guid across all components is flattened into one sequence. For
            // example, components with 3 and 2 channels pass 5 Guids. This changes the passed
            // event marker object itself, and that object is the builder's MbEventMarkerFile
            // instance.
            eventmarkerFile.ApplyGlobalChannels(Components.SelectMany(c => c.Channels).Select(c => c.Guid));
            EventMarkerFile = eventmarkerFile;
            MetricsTable = metricsTable;
            // A missing plot configuration becomes an empty default, so PlotConfiguration is never
            // null.
            PlotConfiguration = plotConfigurationFile == null ? new MasterBridgePlotConfiguration() : new MasterBridgePlotConfiguration(plotConfigurationFile);
            ReportInput = reportInput;
            TagInfo = tags;
        }

        public MasterBridgeEventMarkerFile EventMarkerFile { get; }
        public MasterBridgeMetricsTableFile MetricsTable { get; }
        public MasterBridgePlotConfiguration PlotConfiguration { get; }
        public ReportInput ReportInput { get; }
        public string TrialName { get; }
        public TagFile TagInfo { get; }

        /// <summary>
        /// The wrapper informs the builder first. The named side files and text are assigned
        /// afterwards, so they are the last values written for those members.
        /// </summary>
        public void Inform(IShpfTrialBuilder value)
        {
            FileTrialShpfWrapper wrapper = new FileTrialShpfWrapper(this);
            wrapper.Inform(value);
            value.Comments = Comments;
            value.Name = TrialName;
            value.EventMarkerFile = EventMarkerFile;
            value.MetricsTableFile = MetricsTable;
            value.PlotConfigurationFile = PlotConfiguration;
            value.TagFile = TagInfo;
            value.ReportInputFile = ReportInput;
        }

        /// <summary>
        /// The DataStream is disposed only when disposing is true. Later calls do nothing once
        /// _disposedValue is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    DataStream.Dispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Collects trial data pushed through the overridden setters. The event marker and metrics
        /// setters convert into the existing Mb objects instead of replacing them; the other
        /// setters store the value as given.
        /// </summary>
        public class TrialBuilder : OptInTrialDecorator
        {
            public ShpfTrialData.ShpfFileDataBuilder _shpfFileDataBuilder = new ShpfTrialData.ShpfFileDataBuilder();
            public IPlotConfigurationFile? _plotConfigurationFile;
            public string _comments = "";
            public string _name = "";
            public TagFile _tags = new TagFile(new List<TrialTag>());
            public ReportInput _reportInputFile = new ReportInput(new List<PageInput>(), string.Empty);
            public List<MasterBridgeComponent.TrialComponentBuilder> _trialComponentBuilders = new List<MasterBridgeComponent.TrialComponentBuilder>();
            
            public MasterBridgeEventMarkerFile MbEventMarkerFile { get; set; } = new MasterBridgeEventMarkerFile();
            public MasterBridgeMetricsTableFile MbMetricsTableFile { get; set; } = new MasterBridgeMetricsTableFile();

            /// <summary>
            /// Members that TrialBuilder does not override are decorated onto _shpfFileDataBuilder,
            /// whose BuildImmutable supplies the ShpfTrialData at Build.
            /// </summary>
            protected override IShpfTrialBuilder DecoratedTrialBuilder => _shpfFileDataBuilder;

            public override void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components)
            {
                // Replaces any earlier list. ToList runs the information transfer into a fresh
                // TrialComponentBuilder for each informer immediately.
                _trialComponentBuilders = components.Select(informer => BuilderUtility.InformationTransfer(informer, new MasterBridgeComponent.TrialComponentBuilder())).ToList();
            }

            public override IPlotConfigurationFile? PlotConfigurationFile { set => _plotConfigurationFile = value; }
            public override string? Comments { set => _comments = value; }
            public override string Name { set => _name = value; }
            public override IEventMarkerFile? EventMarkerFile { set => MbEventMarkerFile.Convert(value); }
            public override IMetricsTableFile? MetricsTableFile { set => MbMetricsTableFile.Convert(value); }
            public override ReportInput? ReportInputFile { set => _reportInputFile = value; }
            public override TagFile? TagFile { set => _tags = value; }

            public MasterBridgeTrial Build()
            {
                // Builds each stored component builder at this point, so components reflect
                // everything transferred by SetComponents.
                return Build(_trialComponentBuilders.Select(c => c.Build()));
            }

            /// <summary>
            /// Accepts prebuilt components instead of the stored builders. The sequence is copied
            /// into a new list, but the side-file objects are passed by reference, so trials built
            /// from one builder share them.
            /// </summary>
            public MasterBridgeTrial Build(IEnumerable<MasterBridgeComponent> components)
            {
                return new MasterBridgeTrial(components.ToList(), _shpfFileDataBuilder.BuildImmutable(),
                                _comments, _name, MbEventMarkerFile, MbMetricsTableFile, _plotConfigurationFile, _reportInputFile, _tags);
            }
            
        }
    }
}
