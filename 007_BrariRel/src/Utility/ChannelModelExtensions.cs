/*
 * Extension helpers for channel models. One presets a channel's output unit and, for angle
 * sensors, three named calibration points. The other builds a short label from the channel's name
 * and its rounded sample rate.
 */
using BrariRel.Model;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility.Enums;
using Resources = Evrelix.CalibrationModule.Properties.Resources;

namespace BrariRel.Utility
{
    internal static class ChannelModelExtensions
    {
        public static ChannelModel InitializeByType(this ChannelModel model, SensorType type)
        {
            // Bend and goniometer channels get degrees plus points at -90, 0 and 90, and load
            // cells get newtons with no points. Any other type leaves the model untouched. Points
            // are appended, so a second call on the same model adds them again.
            switch (type)
            {
                case SensorType.Bend:
                case SensorType.Goniometer:
                    model.OutputUnit = Unit.Degrees;
                    model.DataPoints.Add(new DataPointModel { Name = $"{Resources.Position} 1", OutputValue = -90 });
                    model.DataPoints.Add(new DataPointModel { Name = $"{Resources.Position} 2", OutputValue = 0 });
                    model.DataPoints.Add(new DataPointModel { Name = $"{Resources.Position} 3", OutputValue = 90 });
                    break;
                case SensorType.LoadCell:
                    model.OutputUnit = Unit.Newtons;
                    break;
            }
            return model;
        }

        public static string ToDisplayString(this IChannelModel model)
        {
            // The rate is rounded to whole hertz away from zero, so 49.5 shows as 50 Hz.
            return $"{model.InternalName} ({model.SampleRate.Round(0)} Hz)";
        }
    }
}
