/*
 * Serves a trial's channel data after resampling, through IDataStream. The constructor reads every
 * frame of the trial into memory. ResampleData must run before any GetData call, since only it
 * fills the resampled frames, either from one result or frame by frame through the resampler's
 * DataReady event. GetData builds fresh dictionaries per frame, but their value tuples reference
 * the same sample lists as the stored frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evrelix.FileUtility.File_Writers.Utility;
using FileReader.Interface;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using EldaDex.FileManagement.Utility;

namespace EldaDex.FileManagement.Shpf
{
    internal class ResampledDataStream : IDataStream
    {
        /// <summary>
        /// Frame count of the source stream; it can differ from TotalNumConcatenatedFrames, which
        /// is set after resampling.
        /// </summary>
        public int TotalNumFrames { get; }
        public int TotalNumConcatenatedFrames { get; set; }
        public int FrameConcatenationLength { get; set; }
        private readonly IDataStream _dataStream;
        private readonly bool _resampleVariableChannels;
        private readonly bool _isSyncSamplingRates;
        private readonly Dictionary<Guid, (ushort CRC, List<double> Data)>[] _originalData;
        private readonly IFileTrial _parameters;
        /// <summary>
        /// Held per instance; each stream returns only the data it resampled itself.
        /// </summary>
        private Dictionary<Guid, (ushort CRC, List<double> Data)>[] _resampledData;

        public ResampledDataStream(IFileTrial trial, bool isSyncSamplingRates,
            bool resampleVariableChannels)
        {
            _dataStream = trial.DataStream;
            _resampleVariableChannels = resampleVariableChannels;
            _isSyncSamplingRates = isSyncSamplingRates;
            _originalData = BuilderUtility.ReadAllFrames(trial);
            _parameters = trial;
            TotalNumFrames = _parameters.DataStream.TotalNumFrames;
        }

        /// <summary>
        /// Returns frames frameIndex through frameIndex + numConcatenatedFrames - 1 of the
        /// resampled data; e.g. (10, 3) returns frames 10, 11 and 12. A range past the resampled
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames)
        {
            Dictionary<Guid, (ushort CRC, List<double> Data)>[] rangeFrames =
                new Dictionary<Guid, (ushort CRC, List<double> Data)>[numConcatenatedFrames];
            
            int originalIndex = frameIndex;
            for (int i = 0; i < numConcatenatedFrames; i++)
            {
                if (rangeFrames[i] == null)
                    rangeFrames[i] = new Dictionary<Guid, (ushort CRC, List<double> Data)>();
                foreach (KeyValuePair<Guid, (ushort CRC, List<double> Data)> channel in _resampledData[originalIndex])
                {
                    rangeFrames[i].Add(channel.Key, channel.Value);
                }

                originalIndex++;
            }

            return rangeFrames;
        }

        /// <summary>
        /// Covers the same range as the other overload but keeps only channels whose guid is in
        /// channelGuids; a frame with none of them comes back as an empty dictionary.
        /// </summary>
        public Dictionary<Guid, (ushort type, List<double> samples)>[] GetData(int frameIndex, int numConcatenatedFrames, IEnumerable<Guid> channelGuids)
        {
            Dictionary<Guid, (ushort CRC, List<double> Data)>[] rangeFrames =
                new Dictionary<Guid, (ushort CRC, List<double> Data)>[numConcatenatedFrames];
            
            int originalIndex = frameIndex;
            for (int i = 0; i < numConcatenatedFrames; i++)
            {
                if (rangeFrames[i] == null)
                    rangeFrames[i] = new Dictionary<Guid, (ushort CRC, List<double> Data)>();
                foreach (KeyValuePair<Guid, (ushort CRC, List<double> Data)> channel in _resampledData[originalIndex])
                {
                    if(channelGuids.Contains(channel.Key))
                        rangeFrames[i].Add(channel.Key, channel.Value);
                }

                originalIndex++;
            }

            return rangeFrames;
        }

        /// <summary>
        /// Picks one of two resampling paths, then records the resampler's concatenated frame count
        /// and length; it always returns true, so errors surface as exceptions.
        /// </summary>
        internal async Task<bool> ResampleData()
        {
            Resampler resampler = new Resampler();
            resampler.LoadFile(_parameters, _isSyncSamplingRates, _resampleVariableChannels);
            
            if (DataAnalyzer.IsResamplingVariableDataOnly(_parameters.FileComponents, _isSyncSamplingRates,
                    _resampleVariableChannels))
            {
                _resampledData = await resampler.ResampleVariableDataOnly(_originalData);
            }
            else
            {
                // The array is sized and the handler attached before resampling starts, because
                // OnDataReady stores each frame at its own index as the resampler raises it.
                _resampledData = new Dictionary<Guid, (ushort CRC, List<double> Data)>[resampler.NumConcatenatedFrames];
                resampler.DataReady += OnDataReady;
                
                await resampler.PchipResampleData(_originalData);

            }

            TotalNumConcatenatedFrames = resampler.NumConcatenatedFrames;
            FrameConcatenationLength = resampler.FrameConcatenationLength;
     
            return true;
        }

        private void OnDataReady(object sender, DataEventArgs e)
        {
            _resampledData[e.FrameNum] = e.Frame;
        }

        /// <summary>
        /// Disposes the data stream the constructor took from the trial.
        /// </summary>
        public void Dispose() => _dataStream.Dispose();
    }
}
