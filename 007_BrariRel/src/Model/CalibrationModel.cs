/*
 * Holds one calibration of a sensor: its name, mode, dates, type, owning sensor and the channels
 * it covers. The internal constructors build it from sensor data. They copy each incoming channel
 * into a new ChannelModel that is initialized for the sensor's type. The ISensorModel constructor
 * chains to the channel-list constructor first and only then sets ModeId from the sensor's mode
 * number.
 */
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility;
using BrariRel.Utility.Enums;
using Evrelix.CalibrationModule.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BrariRel.Model
{
    public class CalibrationModel
    {
        //properties
        public int CalibrationId { get; set; }
        /// <summary>
        /// The default name joins today's date in short local format with a localized word, so
        /// calibrations created on the same day start with identical names.
        /// </summary>
        public string Name { get; set; } = DateTime.Now.ToShortDateString() + "-" + Resources.Calibration;
        public int ModeId { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateEdited { get; set; }
        public CalibrationType Type { get; set; }


        //navigation properties
        #region navigation properties
        public virtual SensorModel Sensor { get; set; }
        public virtual ICollection<ChannelModel> Channels { get; } = new ObservableCollection<ChannelModel>();
        #endregion

        public CalibrationModel() { }

        internal CalibrationModel(ISensorModel sensor, SensorModel sensorModel, CalibrationType type) : this(sensorModel, type, sensor.Channels)
        {
            ModeId = sensor.ModeNumber;
        }

        internal CalibrationModel(SensorModel sensorModel, CalibrationType type, IEnumerable<IChannelModel> channels)
        {
            Sensor = sensorModel;
            Type = type;

            foreach (var item in channels)
            {
                var channel = new ChannelModel(item).InitializeByType(sensorModel.Type);
                Channels.Add(channel);
            }
        }

        public override string ToString()
        {
            return $"{Name}: {{ {string.Join(", ", Channels)} }}";

        }
    }
}
