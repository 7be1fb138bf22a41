// Stand-in for the device SDK (namespace SolmeLix.DataConverters): the live converter fed by a
// streaming pipeline. Plain: with no pipeline no live data reaches it.
using SolmeLix.Events;
using SolmeLix.Pipelines;

namespace SolmeLix.DataConverters
{
    public class LiveDataYTConverter
    {
        private int _streamDelayFrames;

        public LiveDataYTConverter(Pipeline pipeline, ICustomDataReadySource dataReadySource)
        {
        }

        public event EventHandler<YTDataReadyEventArgs> DataReady;

        public void SetStreamDelay(int numberOfFramesToSkip)
        {
            _streamDelayFrames = numberOfFramesToSkip;
        }
    }

    public class YTDataReadyEventArgs : EventArgs
    {
        public YTDataReadyEventArgs(Dictionary<Guid, List<(double Time, double Value)>>[] ytData)
        {
            YTData = ytData;
        }

        /// <summary>
        /// One dictionary per frame, each keyed by channel id.
        /// </summary>
        public Dictionary<Guid, List<(double Time, double Value)>>[] YTData { get; }
    }
}
