/*
 * Wraps a ShpfFileWritingContext and forwards each call to it while counting streamed frames, so
 * that closing the file records the collection length on the trial.
 */
#nullable enable

using System;
using Evrelix.FileManager.FileManagement.Model;
using SolmeLix.Events;
using EldaDex.Events.DataReady;
using EldaDex.FileManagement.WritingContexts;

namespace EldaDex.FileManagement.Shpf
{
    internal class DbDependentShpfFileWritingContext : IShpfFileWritingContext, IHandleBridgeCollectionDataReady
    {
        private const double FRAME_INTERVAL = 0.0135; // fram rate = 74.074 Hz
        
        private readonly ShpfFileWritingContext _fileWritingContext;
        private readonly Trial _trial;
        private int _numStreamedFrames = 0;

        public DbDependentShpfFileWritingContext(ShpfFileWritingContext fileWritingContext, Trial trial)
        {
            _fileWritingContext = fileWritingContext ?? throw new ArgumentNullException(nameof(fileWritingContext));
            _trial = trial ?? throw new ArgumentNullException(nameof(trial));
        }
        
        public void OpenFile()
        {
            // Resetting here makes each opened file count only its own frames.
            _numStreamedFrames = 0;

            _fileWritingContext.OpenFile();
        }
        
        public void SaveFile()
        {
            _fileWritingContext.SaveFile();
        }

        public void CloseFile()
        {
            // Length is the frame count times the fixed interval; e.g. 7400 frames give 99.9
            // seconds.
            _trial.SetCollectionLength(_numStreamedFrames * FRAME_INTERVAL);

            _fileWritingContext.CloseFile();
        }

        public void OnCollectionDataReady(object? sender, ComponentDataReadyEventArgs e)
        {
            // One event can carry several frames, so the count grows by the data length rather
            // than by one.
            _numStreamedFrames += e.Data.Length;

            _fileWritingContext.OnCollectionDataReady(sender, e);
        }

        public void Dispose()
        {
            // Only the inner context is disposed; the trial is not owned here.
            _fileWritingContext?.Dispose();
        }
    }
}
