/*
 * Ties a trial, an application version, components and at least one channel into one recorded SHPF
 * file. The constructor checks its arguments, registers the file with its ApplicationVersion, then
 * claims each component and channel through SetShpfFileModel, which allows only one owning file
 * per item.
 */
using FileReader.Shpf.Builder.Interfaces;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Evrelix.FileManager.FileManagement.Model
{
    public class ShpfFile
    {
        public int ShpfFileId { get; private set; }
        public string FileName { get; private set; }
        public Trial Trial { get; }

        public ApplicationVersion ApplicationVersion { get; }

        public IReadOnlyCollection<Component> Components { get; }
        public IReadOnlyCollection<Channel> Channels { get; }

        private ShpfFile() { }  // Avoids EF warnings

        public ShpfFile(Trial trial, string fileName, ApplicationVersion applicationVersion,
                       IEnumerable<Component> components, IEnumerable<Channel> channels)
        {
            if (channels == null) { throw new ArgumentNullException(nameof(channels)); }
            // Count() enumerates the sequence here, and ToList below enumerates it again.
            if (channels.Count() == 0) { throw new ArgumentException("A SHPF file must have at least one channel", nameof(channels)); }

            this.Trial = trial ?? throw new ArgumentNullException(nameof(trial));
            this.FileName = fileName;
            this.ApplicationVersion = applicationVersion ?? throw new ArgumentNullException(nameof(applicationVersion));
            this.ApplicationVersion.AddShpfFile(this);

            // Components may be null, which gives an empty list; channels may not.
            this.Components = components?.ToList() ?? new List<Component>();
            foreach (Component componentModel in this.Components)
            {
                componentModel.SetShpfFileModel(this);
            }

            this.Channels = channels.ToList();
            foreach (Channel channelModel in this.Channels)
            {
                // Throws if the channel already belongs to a file or came from its parameterless
                // constructor.
                channelModel.SetShpfFileModel(this);
            }
        }
    }
}
