using System.Collections.Generic;

namespace Signals.Resamplers
{
    /// <summary>
    /// The data to resample and the number of samples it should have afterwards
    /// </summary>
    public class DataSettings
    {
        public List<double> Data { get; }

        public int ResampleTo { get; }

        public DataSettings(List<double> data, int resampleTo)
        {
            Data = data;
            ResampleTo = resampleTo;
        }
    }
}
