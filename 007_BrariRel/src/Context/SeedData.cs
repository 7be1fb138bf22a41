/*
 * Fills a CalibrationContext with a fixed test graph: two sensors, six calibrations spread over
 * them, their channels, and two data points per channel. Entities are only added to the context
 * here; DatabaseInfo.InitializeDatabaseAsyncWithSeedData saves them after this method returns.
 * Input and output values are either constant or drawn from Random, as chosen by the caller's
 * flag.
 */
using BrariRel.Model;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BrariRel.Context
{
    /// <summary>
    /// For loading test data into the database. Intended for development use only;
    /// not to be used in final product.
    /// </summary>
    internal class SeedData
    {
        private readonly ChannelTypeHelper _channelTypeHelper = new ChannelTypeHelper();
        private readonly UnitHelper _untiHelper = new UnitHelper();

        private const int DATA_POINTS_PER_CHANNEL = 2;

        public SeedData() { }

        public async Task InitializeSeedDataAsync(CalibrationContext context, bool useRandomData)
        {
            // IDs are set by hand because the context never generates sensor keys.
            SensorModel[] sensors = new SensorModel[] { new SensorModel() { SensorId = 50000 }, new SensorModel() { SensorId = 50001 } };
            await context.Sensors.AddRangeAsync(sensors);

            var analog = _channelTypeHelper.ToString(ChannelType.Analog);
            var mv = _untiHelper.ToString(Unit.Millivolts);

            var oneModeChannels = new IChannelModel[]
            { new ChannelDTO("SIG1", analog, 0, 1926, mv),
              new ChannelDTO("SIG2", analog, 1, 1926, mv) };

            var twoModeChannels = new IChannelModel[]
            { new ChannelDTO("SIG1", analog, 0, 128, mv),
              new ChannelDTO("SIG2", analog, 1, 128, mv) };

            CalibrationModel[] calibrations = new CalibrationModel[]
            {
                new CalibrationModel(sensors[0], CalibrationType.Collected, oneModeChannels) { ModeId = 0, Name = "Calibration11" },
                new CalibrationModel(sensors[0], CalibrationType.Manual, oneModeChannels) { ModeId = 0, Name = "Calibration12" },
                new CalibrationModel(sensors[0], CalibrationType.Manual, twoModeChannels) { ModeId = 1, Name = "Calibration13" },
                new CalibrationModel(sensors[0], CalibrationType.Manual, twoModeChannels) { ModeId = 1, Name = "Calibration14" },
                new CalibrationModel(sensors[1], CalibrationType.Collected, oneModeChannels) { ModeId = 0, Name = "Calibration21" },
                new CalibrationModel(sensors[1], CalibrationType.Manual, oneModeChannels) { ModeId = 0, Name = "Calibration22" },
            };

            foreach (var c in calibrations)
            {
                c.DateCreated = DateTime.Now;
                c.DateEdited = DateTime.Now;

                // Overwrites the output unit of every channel the calibration holds, so all seeded
                // channels output degrees.
                foreach (var ch in c.Channels)
                {
                    ch.OutputUnit = Unit.Degrees;
                }
            }

            Func<double> makeInput;
            Func<double> makeOutput;
            if (useRandomData)
            {
                var r = new Random();
                makeInput = () => r.NextDouble();
                // Random inputs fall in [0, 1) and outputs in [-90, 90), since NextDouble is
                // scaled by 180 and shifted down by 90.
                makeOutput = () => r.NextDouble() * 180 - 90;
            }
            else
            {
                // Fixed data gives every point an input of 0.123 before the j offset and an output
                // of 0.
                makeInput = () => 123 / 1000d;
                makeOutput = () => 0;
            }

            var channels = calibrations.SelectMany(c => c.Channels).ToArray();
            for (int i = 0; i < channels.Count(); i++)
            {
                for (int j = 0; j < DATA_POINTS_PER_CHANNEL; j++)
                {
                    // Adding j spreads each channel's two points one unit apart, e.g. 0.123 and
                    // 1.123 with fixed data.
                    DataPointModel data = new DataPointModel()
                    {
                        Channel = channels[i],
                        InputValue = makeInput() + j,
                        OutputValue = makeOutput()
                    };

                    // The point is linked both ways, so adding the calibrations below also tracks
                    // it through its channel.
                    data.Channel.DataPoints.Add(data);
                }
            }

            // Adds the whole calibration graph to tracking without saving it.
            await context.Calibrations.AddRangeAsync(calibrations);
        }
    }
}
