/*
 * Groups file writing contexts so they open, save and close together as one unit. One lock guards
 * both the list and the open flag. Contexts may only be added while the group is closed; the
 * expected order is Open, then any number of Save calls, then Close, and the cycle can repeat.
 * Dispose closes the contexts if the group is open and then disposes each one. The file also
 * declares a record that bundles SHPF writing inputs, and a handler that refreshes stored trial
 * info on any event marker change.
 */
using System;
using System.Collections.Generic;

using Evrelix.FileManager.FileManagement.Model;
using EldaDex.FileManagement.Shpf;
using EldaDex.Models;
using FileReader.Interface;
using FileUtility;
using FileUtility.File_Writers;
using Microsoft.Extensions.Logging;

namespace EldaDex.FileManagement.WritingContexts
{
    public class FileWriterCollection : IDisposable
    {
        /// <summary>
        /// Contexts are kept in the order they were added, which is the order every open, save and
        /// close call follows.
        /// </summary>
        private readonly List<IFileWritingContext> _contexts = new List<IFileWritingContext>();
        private readonly object _isOpenLock = new object();
        private bool _isOpen = false;
        public FileWriterCollection() { }

        /// <summary>
        /// Rejects null, and rejects additions while open so that every context in the list has had
        /// OpenFile called.
        /// </summary>
        public void Add(IFileWritingContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            lock (_isOpenLock)
            {
                if (_isOpen)
                {
                    throw new InvalidOperationException("Cannot add file writing contexts if the collection is already open");
                }

                _contexts.Add(context);
            }
        }

        /// <summary>
        /// The flag is set before any file opens. If one OpenFile throws, the group still counts as
        /// open, and a later Close or Dispose calls CloseFile on every context.
        /// </summary>
        public void Open()
        {
            lock (_isOpenLock)
            {
                if (_isOpen)
                {
                    throw new InvalidOperationException("Cannot open file writing contexts if they are already open");
                }

                _isOpen = true;

                foreach (var context in _contexts)
                {
                    context.OpenFile();
                }
            }
        }

        public void Save()
        {
            lock (_isOpenLock)
            {
                if (!_isOpen)
                {
                    throw new InvalidOperationException("Cannot save file writing contexts if they are not open");
                }

                foreach (var context in _contexts)
                {
                    context.SaveFile();
                }
            }
        }

        /// <summary>
        /// After this, _isOpen is false, so contexts can be added again and Open can be called
        /// again.
        /// </summary>
        public void Close()
        {
            lock (_isOpenLock)
            {
                if (!_isOpen)
                {
                    throw new InvalidOperationException("Cannot close file writing contexts if they are not open");
                }

                foreach (var context in _contexts)
                {
                    context.CloseFile();
                }

                _isOpen = false;
            }
        }

        /// <summary>
        /// Each context is closed (if the group is open) and disposed before the next is touched.
        /// The flag is not reset here.
        /// </summary>
        public void Dispose()
        {
            lock (_isOpenLock)
            {
                foreach (var context in _contexts)
                {
                    if (_isOpen)
                    {
                        context.CloseFile();
                    }

                    context.Dispose();
                }
            }
        }
    }

    public record PostChannelFile(string FileName, ShpfFileParameters FileParams, IEnumerable<IFileComponent> Comps, string StartFilePath, ShpfWriter Writer);

    /// <summary>
    /// All four event marker notifications lead to the same full RefreshTrialInfo call; the event
    /// arguments are ignored.
    /// </summary>
    public class RefreshStaticReview : Events.EventMarkers.IHandleEventMarkersChanged
    {
        public RefreshStaticReview(StaticReviewTrialStorage storage)
        {
            Storage = storage;
        }

        public StaticReviewTrialStorage Storage { get; }

        public void OnEventMarkerGroupsChanged(object sender, Events.EventMarkers.EventMarkerGroupsChangedEventArgs e)
        {
            Storage.RefreshTrialInfo();
        }

        public void OnEventMarkerPairsChanged(object sender, Events.EventMarkers.EventMarkerPairsChangedEventArgs e)
        {
            Storage.RefreshTrialInfo();
        }

        public void OnEventMarkersChanged(object sender, Events.EventMarkers.EventMarkersChangedEventArgs e)
        {
            Storage.RefreshTrialInfo();
        }

        public void OnEventMarkerTreeStructureChanged(object sender, Events.EventMarkers.EventMarkerTreeStructureEventArgs e)
        {
            Storage.RefreshTrialInfo();
        }
    }
}
