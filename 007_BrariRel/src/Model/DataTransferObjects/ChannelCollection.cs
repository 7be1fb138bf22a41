/*
 * A serializable list of channels that can describe itself as text and can compare its contents
 * with another channel set regardless of order.
 */
using BrariRel.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrariRel.Model.DataTransferObjects
{
    [Serializable]
    public class ChannelCollection : List<IChannelModel>
    {
        public string DisplayText => ToString();
        public override string ToString()
        {
            // When at least two channels share one sample rate, the rate is shown once after the
            // names, for example "A, B (1000 Hz)"; otherwise each channel formats itself.
            if (Count > 1 && this.All(c => c.SampleRate == this.First().SampleRate))
            {
                return $"{string.Join(", ", this.Select(c => c.InternalName))} ({this.First().SampleRate.Round(0)} Hz)";
            }

            return string.Join(", ", this.Select(c => c.ToDisplayString()));
        }


        /// <summary>
        /// Returns false for null or a count mismatch. Otherwise it sorts both sides by type, then
        /// index, and compares them pair by pair on type, index and sample rate. Names and units
        /// are ignored.
        /// </summary>
        public bool IsEquivalentTo(IEnumerable<IChannelModel> otherCollection)
        {
            if (otherCollection == null || Count != otherCollection.Count())
            {
                return false;
            }

            var sortedOriginal = GetSortedCopy(this.ToArray());
            var sortedPassed = GetSortedCopy(otherCollection);

            for (int i = 0; i < Count; i++)
            {
                if (!AreEquivalent(sortedOriginal[i], sortedPassed[i]))
                {
                    return false;
                }
            }

            return true;
        }
        private static bool AreEquivalent(IChannelModel channel1, IChannelModel channel2)
        {
            if (channel1 == null || channel2 == null)
            {
                return channel1 == channel2;
            }

            return channel1.ChannelType == channel2.ChannelType && channel1.TypeIndex == channel2.TypeIndex && channel1.SampleRate == channel2.SampleRate;
        }

        private static IChannelModel[] GetSortedCopy(IEnumerable<IChannelModel> channels)
        {
            return channels.OrderBy(c => c.ChannelType).ThenBy(c => c.TypeIndex).ToArray();
        }
    }
}
