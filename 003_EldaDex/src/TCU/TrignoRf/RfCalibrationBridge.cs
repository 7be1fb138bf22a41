/*
 * Runs one calibration data stream for a single RF sensor through the pipeline bridge and
 * re-raises its data and its end as calibration events. Both public configure methods build a
 * context configuration, plain or plotted into a Grid, plus a trial-config factory, and hand them
 * to ConfigureStreamAsync. That method finds the sensor by Sid, disposes any earlier context,
 * makes a fresh channel map and context, configures it, and only then subscribes to the bridge's
 * collection events. A configure call has to succeed before StartCalibrationStreamAsync or
 * StopCalibrationStreamAsync is used, because both act on the context it stores. Each data batch
 * is split into per-channel sample lists. On completion the handlers unsubscribe, disarm, dispose
 * the context and report whether a stop was requested.
 */
using SolmeLix.Components.TrignoRf;

using SolmeLix.Events;

using SolmeLix.Transforms;

using BrariRel.Service;

using BrariRel.Utility.EventArguments;

using BrariRel.Utility.Enums;

using EldaDex.API;

using EldaDex.API.StreamContext;

using EldaDex.API.StreamContext.TrialConfiguration;

using EldaDex.API.StreamContext.CalibrationStream;

using EldaDex.API.Extensions;

using EldaDex.Utility;

using System;

using System.Collections.Generic;

using System.Linq;

using System.Threading.Tasks;

using System.Windows;

using System.Windows.Controls;

using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;



namespace EldaDex.TCU.TrignoRf

{

    /// <summary>
    /// Holds at most one stream context at a time; the map and context fields are replaced on every
    /// configure call, and the context is cleared when collection completes.
    /// </summary>
    internal class RfCalibrationBridge : ICalibrationBridge, ISolmeLixService

    {

        /// <summary>
        /// Reset to false by each configure and set to true by StopCalibrationStreamAsync; it is
        /// read once on completion so subscribers can tell a requested stop from a run that reached
        /// its full length.
        /// </summary>
        private bool _streamWasCancelled = false;



        private readonly ApiPipelineBridge _apiBridge;

        /// <summary>
        /// Handed to the trial configuration at configure time and later read by
        /// OnCollectionDataReady through GuidChannelIdMap to turn channel Guids back into (name,
        /// number) pairs.
        /// </summary>
        private CalibrationChannelMap _channelMap;

        private IStreamContext _streamContext;



        public event EventHandler<CalibrationDataCollectedEventArgs> CalibrationDataCollected;

        public event EventHandler<CalibrationStreamCompletedEventArgs> CalibrationStreamCompleted;



        public RfCalibrationBridge(ApiPipelineBridge apiBridge)

        {

            _apiBridge = apiBridge;

        }



        /// <summary>
        /// Returns (success, frame throughput). streamDelay becomes Delay, and streamLength becomes
        /// CollectionLength, widened from int to double.
        /// </summary>
        public Task<Tuple<bool, int>> ConfigureCalibrationStreamAsync(CalibrationType calibrationType, int sensorId, IEnumerable<(string, int)> channelIds, int streamDelay, int streamLength)

        {

            CalibrationStreamContextConfiguration streamContextConfiguration = new CalibrationStreamContextConfiguration();



            // The factory runs inside ConfigureStreamAsync after the sensor is found and the new
            // channel map is created, so the config captures the current map rather than one from
            // an earlier stream.
            return ConfigureStreamAsync<ICalibrationStreamTrialConfiguration>(sensorId, streamContextConfiguration, (SensorTrignoRf sensor, CalibrationChannelMap channelMap) =>

            {

                return new CalibrationStreamTrialConfig

                {

                    CalibrationChannelMap = channelMap,

                    CalibrationType = calibrationType,

                    ChannelIds = channelIds,

                    CollectionLength = streamLength,

                    Delay = streamDelay,

                    Sensor = sensor

                };

            });

        }



        /// <summary>
        /// Differs from ConfigureCalibrationStreamAsync only in that the context configuration is
        /// given the Grid to plot into.
        /// </summary>
        public Task<Tuple<bool, int>> ConfigurePlottedCalibrationStreamAsync(CalibrationType calibrationType, int sensorId, IEnumerable<(string, int)> channelIds, int streamDelay, int streamLength, Grid plotContainer)

        {

            PlottedCalibrationStreamContextConfiguration streamContextConfiguration = new PlottedCalibrationStreamContextConfiguration(plotContainer);



            return ConfigureStreamAsync<ICalibrationStreamTrialConfiguration>(sensorId, streamContextConfiguration, (SensorTrignoRf sensor, CalibrationChannelMap channelMap) =>

            {

                return new CalibrationStreamTrialConfig

                {

                    CalibrationChannelMap = channelMap,

                    CalibrationType = calibrationType,

                    ChannelIds = channelIds,

                    CollectionLength = streamLength,

                    Delay = streamDelay,

                    Sensor = sensor

                };

            });

        }



        /// <summary>
        /// Generic over the trial config type so that both the plain and the plotted configurations
        /// share one setup sequence.
        /// </summary>
        private async Task<Tuple<bool, int>> ConfigureStreamAsync<TTrialConfig>(int sensorId, IStreamContextConfiguration<TTrialConfig> streamContextConfiguration, Func<SensorTrignoRf, CalibrationChannelMap, TTrialConfig> trialConfigFactory)

        {

            _streamWasCancelled = false;

            try

            {

                // Single throws when no component, or more than one, has this Sid; the catch below
                // turns that into (false, -1).
                SensorTrignoRf selectedComp = _apiBridge.EvrelixPipeline.TrignoRfManager.Components.Single(comp => comp.Properties.Sid == sensorId);



                // A stream left over from an earlier configure is detached and released before
                // its map and context are replaced.
                _apiBridge.CollectionComplete -= OnCollectionComplete;

                _apiBridge.CollectionDataReady -= OnCollectionDataReady;

                if (_streamContext != null)

                {

                    await _streamContext.DisposeAsync();

                    _streamContext = null;

                }



                _channelMap = new CalibrationChannelMap();



                // The factory is invoked only here, after _channelMap has been replaced, so the
                // context and OnCollectionDataReady read the same map instance.
                _streamContext = await _apiBridge.CreateStreamContextAsync(streamContextConfiguration, trialConfigFactory(selectedComp, _channelMap));



                await _streamContext.ConfigureAsync();



                // Handlers are attached only after ConfigureAsync returns. If any earlier step
                // throws, no handlers are attached, because they were removed above.
                _apiBridge.CollectionComplete += OnCollectionComplete;

                _apiBridge.CollectionDataReady += OnCollectionDataReady;



                // FrameThroughput is read after configuration, so it reflects the stream that was
                // just set up.
                return Tuple.Create(true, _apiBridge.FrameThroughput);

            }

            catch (Exception ex)

            {

                DebugLog.Write(ex.ToString());

                return Tuple.Create(false, -1);

            }

        }



        public async Task StartCalibrationStreamAsync()

        {

            await _streamContext.StartAsync();

        }



        public async Task StopCalibrationStreamAsync()

        {

            // Set before StopAsync so that the flag is already true when the completion handler
            // reads it.
            _streamWasCancelled = true;



            await _streamContext.StopAsync();

        }



        public void CleanUp()

        {

            // Runs the plotter cleanup synchronously on the WPF dispatcher thread. It reaches the
            // bridge through MasterBridge.Instance, not through the injected _apiBridge.
            Application.Current.Dispatcher.Invoke(() => { SolmeLix.Bridge.MasterBridge.Instance.ApiPipelineBridge.ModuleCollection.Plotter.CleanUp(); });

        }



        /// <summary>
        /// Unsubscribes first so that no further data batches or repeated completions reach this
        /// instance. It then disarms, disposes the context and, last of all, raises
        /// CalibrationStreamCompleted with the cancel flag.
        /// </summary>
        private async void OnCollectionComplete(object sender, CollectionCompleteEvent e)

        {

            _apiBridge.CollectionComplete -= OnCollectionComplete;

            _apiBridge.CollectionDataReady -= OnCollectionDataReady;



            await _apiBridge.DisarmAsync();



            await _streamContext.DisposeAsync();



            _streamContext = null;



            CalibrationStreamCompleted?.Invoke(this, new CalibrationStreamCompletedEventArgs(_streamWasCancelled));

        }



        private void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e)

        {

            // Only channels present in this map are collected. Each mapped channel is pre-seeded
            // with an empty list, so every channel appears in the event even when a batch holds no
            // samples for it, and the indexer lookups below cannot miss.
            Dictionary<Guid, (string, int)> calibratedChannelIdMap = _channelMap.GuidChannelIdMap;



            Dictionary<(string, int), List<(double, bool)>> channelData = new Dictionary<(string, int), List<(double, bool)>>();



            foreach ((string, int) channelId in calibratedChannelIdMap.Values)

            {

                channelData.Add(channelId, new List<(double, bool)>());

            }



            // Samples are stored as (value, dropped). Transform output samples are always marked
            // false, while raw channel samples take their sensor entry's IsDroppedPacket for that
            // frame. For example, a frame whose sensor has a dropped packet marks all of that
            // sensor's raw samples true. Within each frame, transform samples are appended before
            // raw ones.
            ICollection<Guid> calibratedChannelIds = calibratedChannelIdMap.Keys;



            // Loop through each frame of data.

            foreach (FrameData frameData in e.Data)

            {

                // Collect calibrated transform data.

                foreach (TransformData calibratedData in frameData.TransformData.Where(c => calibratedChannelIds.Contains(c.Id)))

                {

                    // Get the channel string & number.

                    (string channelName, int channelNumber) = calibratedChannelIdMap[calibratedData.Id];

                    // Add the collected data to the dictionary.

                    channelData[(channelName, channelNumber)].AddRange(calibratedData.Data.Select(sample => (sample, false)).ToArray());

                }



                // Loop through each sensor data.

                foreach (SensorData sensor in frameData.SensorData)

                {

                    // Collect the raw EMG/AUX channel data.

                    foreach (ChannelData channel in sensor.ChannelData.Where(c => calibratedChannelIds.Contains(c.Id)))

                    {

                        // Get the channel string & number.

                        (string channelName, int channelNumber) = calibratedChannelIdMap[channel.Id];

                        // Add the collected data to the dictionary.

                        channelData[(channelName, channelNumber)].AddRange(channel.Data.Select((sample, index) => (sample, sensor.IsDroppedPacket)).ToArray());

                    }

                }

            }



            // A new dictionary is built for each batch, so subscribers receive only that batch's
            // samples and nothing accumulated from earlier batches.
            CalibrationDataCollected?.Invoke(this, new CalibrationDataCollectedEventArgs(channelData));

        }



        /// <summary>
        /// Plain property carrier passed to CreateStreamContextAsync; DelayProgressUpdater is fixed
        /// to null.
        /// </summary>
        private class CalibrationStreamTrialConfig : ICalibrationStreamTrialConfiguration, ITimedTrialConfiguration, IDelayedTrialConfiguration

        {

            public CalibrationType CalibrationType { get; set; }

            public SensorTrignoRf Sensor { get; set; }

            public IEnumerable<(string, int)> ChannelIds { get; set; }

            public CalibrationChannelMap CalibrationChannelMap { get; set; }

            public double CollectionLength { get; set; }

            public int Delay { get; set; }

            public IProgress<int> DelayProgressUpdater { get; } = null;

        }

    }

}
