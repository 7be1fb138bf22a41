/*
 * Represents one recorded trial: immutable trial metadata with its data stream, comments and name,
 * event marker, metrics table and plot configuration files, and the list of FileComponent objects.
 * Frame counts and the stream are read from the metadata's DataStream, and Dispose releases that
 * stream. Channel time series and x/y data are computed by BuilderUtility against this trial. The
 * nested TrialBuilder collects values through setter-only overrides and the decorated metadata
 * builder, and creates one TrialComponentBuilder per component informer. Its Build then assembles
 * the whole trial.
 */
using FileReader.EventMarker.Models;
using FileReader.Interface;
using FileReader.MetricsTable.Models;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Models.FileData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileReader.Shpf.Models
{
    public class FileTrial : FileReader.Interface.IFileTrial
    {

        public ShpfTrialData TrialMetaData { get; }
        public string Comments { get; }
        public string Name { get; }
        public IEventMarkerFile EventMarkerFile { get; }
        public IMetricsTableFile MetricsTableFile { get; }
        public IPlotConfigurationFile PlotConfigurationFile { get; }
        public List<FileComponent> Components { get; }
        /// <summary>
        /// Private, so TrialBuilder is the route for creating a trial. The component list is stored
        /// as given, not copied.
        /// </summary>
        private FileTrial(ShpfTrialData shpfTrialData, string comments, string name, IEventMarkerFile eventMarkerFile, IMetricsTableFile metricsTableFile, IPlotConfigurationFile plotConfigurationFile, List<FileComponent> trialComponents)
        {
            TrialMetaData = shpfTrialData;
            Comments = comments;
            Name = name;
            EventMarkerFile = eventMarkerFile;
            MetricsTableFile = metricsTableFile;
            PlotConfigurationFile = plotConfigurationFile;
            Components = trialComponents;
        }
        public IEnumerable<IFileComponent> FileComponents => Components;

        public bool IsStartTriggerEnabled => TrialMetaData.IsStartTriggerEnabled;

        public bool IsStopTriggerEnabled => TrialMetaData.IsStopTriggerEnabled;

        public DateTime RecordDate => TrialMetaData.RecordDate;

        /// <summary>
        /// These three counts are read live from the data stream each time, not stored in the
        /// metadata.
        /// </summary>
        public int TotalNumFrames => DataStream.TotalNumFrames;

        public int TotalNumConcatenatedFrames => DataStream.TotalNumConcatenatedFrames;

        public int FrameConcatenationLength => DataStream.FrameConcatenationLength;

        public ushort StartTriggerOffset => TrialMetaData.StartTriggerOffset;

        public ushort StopTriggerOffset => TrialMetaData.StopTriggerOffset;

        public double CollectionLength => TrialMetaData.CollectionLength;

        public IDataStream DataStream => TrialMetaData.DataStream;



        /// <summary>
        /// Releases the stream behind DataStream and the frame counts, so call it only after all
        /// data access through this trial is finished.
        /// </summary>
        public void Dispose()
        {
            TrialMetaData.DataStream.Dispose();
        }

        /// <summary>
        /// The channel is selected by the string form of its Guid; lookup and timing are done by
        /// BuilderUtility.
        /// </summary>
        public List<double> GetChannelTimeSeries(string guid)
        {
            return BuilderUtility.GetChannelTimeSeries(this, guid);
        }

        public class ChannelXYData
        {
            public double[] xData;
            public double[] yData;
        }

        /// <summary>
        /// BuilderUtility returns a sequence of lists of (x, y) pairs. Both arrays flatten them in
        /// the same order, so xData[i] pairs with yData[i]. For example, lists [(0,5),(0.1,6)] and
        /// [(0.2,7)] give xData {0,0.1,0.2} and yData {5,6,7}.
        /// </summary>
        public ChannelXYData GetChannelXyData(string guid)
        {
            var data = BuilderUtility.GetChannelXyData(this, guid);
            var xData = data.SelectMany(list=>list).Select(pair=>pair.Item1).ToArray();
            var yData = data.SelectMany(list=>list).Select(pair=>pair.Item2).ToArray();
            return new ChannelXYData(){xData=xData,yData=yData};
        }

        public FileTrial Trial => this;


        public class TrialBuilder : OptInTrialDecorator
        {
            /// <summary>
            /// Has no initializer, so it stays null unless the setter runs. The event marker and
            /// metrics table files, by contrast, start as new default instances.
            /// </summary>
            public IPlotConfigurationFile _plotConfigurationFile;
            public List<FileComponent.TrialComponentBuilder> _trialComponentBuilders = new List<FileComponent.TrialComponentBuilder>();
            /// <summary>
            /// Empty strings are the defaults when Comments or Name is never set.
            /// </summary>
            public string _comments = "";
            public string _name = "";
            public IEventMarkerFile _eventMarkerFile = new EventMarkerFile();
            public IMetricsTableFile _metricsTableFile = new MetricsTableFile();
            public ShpfTrialData.ShpfFileDataBuilder _shpfFileDataBuilder = new ShpfTrialData.ShpfFileDataBuilder();
            protected override IShpfTrialBuilder DecoratedTrialBuilder
            {
                get { return _shpfFileDataBuilder; }
            }

            /// <summary>
            /// Replaces any earlier component builders. InformationTransfer fills each new
            /// TrialComponentBuilder from its informer and returns it for storage, and ToList makes
            /// the transfer happen now.
            /// </summary>
            public override void SetComponents(IEnumerable<IShpfInformer<IShpfComponentBuilder>> components)
            {
                _trialComponentBuilders = components.Select(informer =>
                    informer.InformationTransfer(new FileComponent.TrialComponentBuilder())
                    ).ToList();
            }
            /// <summary>
            /// These setter-only overrides just store values, which Build later passes to the
            /// constructor.
            /// </summary>
            public override string Comments { set { _comments = value; } }

            public override string Name { set { _name = value; } }

            public override IEventMarkerFile EventMarkerFile { set { _eventMarkerFile = value; } }

            public override IMetricsTableFile MetricsTableFile { set { _metricsTableFile = value; } }

            public override IPlotConfigurationFile PlotConfigurationFile { set { _plotConfigurationFile = value; } }
            /// <summary>
            /// Builds every component and channel anew from its builder, so repeated calls give
            /// separate objects that hold the same values.
            /// </summary>
            public FileTrial Build()
            {
                return new FileTrial(
                    _shpfFileDataBuilder.BuildImmutable(),
                    _comments,
                    _name,
                    _eventMarkerFile,
                    _metricsTableFile,
                    _plotConfigurationFile,
                    _trialComponentBuilders.Select(c => c.Build()).ToList());
            }
        }

    }

}
