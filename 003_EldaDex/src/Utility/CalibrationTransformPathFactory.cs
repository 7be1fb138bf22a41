/*
 * Chooses the chain of transforms applied to a Trigno channel during calibration. An EMG channel
 * under MVC calibration gets a single windowed RMS stage, and every other pairing gets an empty
 * path.
 */
using BrariRel.Utility.Enums;
using SolmeLix.Channels.Trigno;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using System;
using System.Collections.Generic;

namespace EldaDex.Utility
{
    internal class CalibrationTransformPathFactory
    {
        public static List<Transform> GetCalibrationTransformPath(CalibrationType calibrationType, ChannelTrigno channel)
        {
            if (channel == null)
                throw new ArgumentNullException(nameof(channel));

            // Both conditions must hold. An MVC calibration of a non-EMG channel, or an EMG
            // channel under any other calibration type, falls through to the empty list.
            if (calibrationType == CalibrationType.MVC && channel.Type == ChannelTypes.EMG)
            {
                // The path has one stage: a WindowedRMS holding one MovingRMS keyed 0, whose
                // window settings are built from 0.25, 1 and the channel's own sample rate. The
                // start and end percent are both 1.
                var rmsPath = new List<Transform>()
                {
                    new WindowedRMS
                    (
                        transforms: new Dictionary<int, Signals.Filters.MovingRMS>
                                    {
                                        { 0, new Signals.Filters.MovingRMS(new Signals.WindowSettings(0.25, 1, channel.SampleRate, null), "RMS") }
                                    },
                        startPercent: 1,
                        endPercent: 1,
                        Signals.Utilities.WindowType.NoDataStart
                    )
                };
                return rmsPath;
            }

            // Every other case gets an empty list rather than null.
            return new List<Transform>();
        }
    }
}
