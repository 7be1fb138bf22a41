/*
 * Hands collected calibration samples to event handlers. The constructor re-keys the incoming map
 * from a channel-type text to its enum value and keeps each channel's sample list.
 */
using BrariRel.Model;
using BrariRel.Utility.Enums;
using System;
using System.Collections.Generic;

namespace BrariRel.Utility.EventArguments
{
    public class CalibrationDataCollectedEventArgs : EventArgs
    {
        private static readonly ChannelTypeHelper _channelTypeHelper = new();
        public CalibrationDataCollectedEventArgs(Dictionary<(string channelType, int channelNumber), List<(double sample, bool isValid)>> data)
        {
            Data = new Dictionary<(ChannelType channelType, int channelNumber), List<(double sample, bool isValid)>>();
            foreach (var (key, value) in data)
            {
                var (channelType, channelNumber) = key;
                var samples = value;
                // The same list objects are stored, not copied. Add throws if two entries end up
                // with the same enum and channel number.
                Data.Add((_channelTypeHelper.ToEnum(channelType), channelNumber), samples);
            }
        }
        internal Dictionary<(ChannelType channelType, int channelNumber), List<(double sample, bool isValid)>> Data { get; }
    }
}
