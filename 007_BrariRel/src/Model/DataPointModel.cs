/*
 * Holds one input/output value pair recorded for a channel; either value may be null, and new
 * points get a localized default name.
 */
using BrariRel.Utility;
using Evrelix.CalibrationModule.Properties;

namespace BrariRel.Model
{
    public class DataPointModel
    {
        public int DataPointId { get; set; }
        public string Name { get; set; } = Resources.NewDataPoint;
        public double? InputValue { get; set; }
        public double? OutputValue { get; set; }

        //navigation properties
        public virtual ChannelModel Channel { get; set; }
    }
}
