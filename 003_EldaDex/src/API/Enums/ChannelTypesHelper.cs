using SolmeLix.Utils;
using IxdaVik.Enums;

namespace EldaDex.API.Enums;

/// <summary>
/// Provides methods to convert EMG, Accelerometer, and Gyro channel types to strings and vice versa.
/// </summary>
internal class ChannelTypesHelper : EnumHelper<ChannelTypes>
{
    /// <summary>
    /// Conversions between channel type and its name.
    /// </summary>
    protected override Dictionary<ChannelTypes, string> Conversions { get; } = new()
    {
        { ChannelTypes.EMG, "EMG" },
        { ChannelTypes.Analog, "Analog" },
        { ChannelTypes.RMS, "RMS" },
        { ChannelTypes.ArithmeticMean, "ArithmeticMean" },
        { ChannelTypes.MedianFrequency, "MedianFrequency" },
        { ChannelTypes.ACC, "ACC" },
        { ChannelTypes.GYRO, "GYRO" },
        { ChannelTypes.MAG, "MAG" },
        { ChannelTypes.Orientation, "Orientation" },
        { ChannelTypes.Accuracy, "Accuracy" },
        { ChannelTypes.Debug, "Debug" },
        { ChannelTypes.SkinCheck, "SkinCheck" },
        { ChannelTypes.Pressure, "Pressure" },
        { ChannelTypes.HeartRate, "HeartRate" },
        { ChannelTypes.SaturatedHemoglobinPercentage, "SaturatedHemoglobinPercentage" },
        { ChannelTypes.TotalHemoglobinConcentration, "TotalHemoglobinConcentration" },
        { ChannelTypes.Count, "Count" },
        { ChannelTypes.Speed, "Speed" },
        { ChannelTypes.Distance, "Distance" },
        { ChannelTypes.AverageCadence, "AverageCadence" },
        { ChannelTypes.AverageAngularVelocity, "AverageAngularVelocity" },
        { ChannelTypes.AverageTorque, "AverageTorque" },
        { ChannelTypes.AveragePower, "AveragePower" },
        { ChannelTypes.Coordinate, "Coordinate" },
        { ChannelTypes.Error, "Error" }
    };
}
