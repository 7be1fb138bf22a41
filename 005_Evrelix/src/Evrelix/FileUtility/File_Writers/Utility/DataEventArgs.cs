/*
 * Defines event data carrying one frame of values keyed by channel Guid with its frame number, and
 * a holder for one channel's data series, index, Guid, interpolation flag and first and final time
 * values.
 */
#region

#endregion

namespace Evrelix.FileUtility.File_Writers.Utility
{
    public class DataEventArgs : EventArgs
    {
        /// <summary>
        /// The dictionary is stored in Frame and the frame parameter in FrameNum.
        /// </summary>
        public DataEventArgs(Dictionary<Guid, (ushort, List<double>)> data, int frame)
        {
            Frame = data;
            FrameNum = frame;
        }

        public Dictionary<Guid, (ushort, List<double>)> Frame;
        public int FrameNum;
    }

    /// <summary>
    ///     Channel data
    /// </summary>
    internal class PchipChannel
    {
        /// <summary>
        /// This overload leaves both time values at zero.
        /// </summary>
        public PchipChannel(int index, Guid id, bool interpolated, List<double> data)
        {
            OriginalData = data;
            IsInterpolated = interpolated;
            Guid = id;
            Index = index;
            FinalTimeValue = 0;
            FirstTimeValue = 0;
        }

        public PchipChannel(int index, Guid id, bool interpolated, List<double> data, double firstTime, double finalTime)
        {
            OriginalData = data;
            IsInterpolated = interpolated;
            Guid = id;
            Index = index;
            FinalTimeValue = finalTime;
            FirstTimeValue = firstTime;
        }

        /// <summary>
        /// Both constructors replace this initial list with the one passed in.
        /// </summary>
        public List<double> OriginalData = new List<double>();
        public bool IsInterpolated;
        public int Index;
        public Guid Guid;
        public double FinalTimeValue;
        public double FirstTimeValue;
    }
}
