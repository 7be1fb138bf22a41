using FileReader.Json;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrelix.FileReader.ReportLayout.Input.GroupSelectors
{
    /// <summary>
    /// Identifies which region a channel belongs to within a group.
    /// </summary>
    public class GroupSelectorV1 : VersionedJsonModel<GroupSelector>
    {
        /// <summary>
        /// The metadata version, NOT the version of the app it was written by.
        /// </summary>
        /// <remarks>
        /// The app version will only differ when the file format/schema itself changes,
        /// as mentioned is source specific to the app that generated the file.
        /// </remarks>
        public GroupSelectorV1()
            : base(1)
        {
        }

        /// <summary>
        /// Gives the ID of the associated group, which may be null if not specified.
        /// </summary>
        public Guid? GroupGuid { get; set; }

        /// <summary>
        /// Gives the region to search in the group for the channel.
        /// </summary>
        public IReadOnlyList<(double RegionStart, double RegionEnd)> Regions { get; set; }

        /// <inheritdoc/>
        internal override GroupSelector ConvertToLatestModelVersion()
        {
            // GroupGuid and Regions pass through unchanged, so a missing group id stays null and a
            // missing region list stays null rather than empty.
            return new GroupSelector(GroupGuid, Regions);
        }
    }
}
