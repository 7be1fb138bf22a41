/*
 * Describes one sensor channel within a calibration, together with its recorded data points.
 * Internally a channel is identified by its type and its index within that type. Externally it
 * uses the same pair, with the type turned into display text by a single static ChannelTypeHelper.
 * The copy constructor takes its values from any IChannelModel.
 */
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility;
using BrariRel.Utility.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BrariRel.Model
{
    public class ChannelModel : IChannelModel
    {
        private static readonly ChannelTypeHelper _channelTypeHelper = new ChannelTypeHelper();

        //properties
        public int ChannelId { get; set; }
        public string InternalName { get; set; }
        public ChannelType ChannelType { get; set; }
        public int TypeIndex { get; set; }
        public double SampleRate { get; set; }
        public Unit InputUnit { get; set; }
        public Unit OutputUnit { get; set; }

        /// <summary>
        /// Tuple equality compares both parts, so channels with the same type and index match even
        /// when their names or sample rates differ.
        /// </summary>
        internal (ChannelType type, int index) UID => (ChannelType, TypeIndex);

        //navigation properties
        #region navigation properties
        public virtual CalibrationModel Calibration { get; set; }
        public virtual ICollection<DataPointModel> DataPoints { get; } = new ObservableCollection<DataPointModel>();
        #endregion

        #region constructors
        public ChannelModel() { }
        public ChannelModel(IChannelModel channel)
        {
            InternalName = channel.InternalName;
            ChannelType = channel.ChannelType;
            TypeIndex = channel.TypeIndex;
            SampleRate = channel.SampleRate;
            InputUnit = channel.InputUnit;
            OutputUnit = channel.InputUnit;
        } 
        #endregion

        /// <summary>
        /// An external identifier for a channel based solely on its function within the sensor
        /// </summary>
        public (string type, int index) ExternalUID => (_channelTypeHelper.ToString(ChannelType), TypeIndex);

        public override string ToString()
        {
            return this.ToDisplayString();
        }
    }
}
