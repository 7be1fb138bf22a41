/*
 * An immutable channel description built from text fields; the channel type and input unit strings
 * are converted to enums through shared static helpers during construction.
 */
using BrariRel.Utility.Enums;

namespace BrariRel.Model.DataTransferObjects
{
    public class ChannelDTO : IChannelModel
    {
        private readonly static ChannelTypeHelper _channelTypeHelper = new ChannelTypeHelper();
        private readonly static UnitHelper _unitHelper = new UnitHelper();
        public ChannelDTO(string internalName, string channelType, int typeIndex, double sampleRate, string inputUnit)
        {
            InternalName = internalName;
            // Parsing happens once here, so the getters only return the stored enum values.
            ChannelType = _channelTypeHelper.ToEnum(channelType);
            TypeIndex = typeIndex;
            SampleRate = sampleRate;
            InputUnit = _unitHelper.ToEnum(inputUnit);
        }

        public ChannelType ChannelType { get; }
        public int TypeIndex { get; }
        public string InternalName { get; }
        public double SampleRate { get; }
        public Unit InputUnit { get; }
    }
}
