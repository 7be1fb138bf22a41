using System;

namespace Plot_and_Store.Model.Analytics.Display
{
    public class DisplayNameModel
    {
        private readonly Func<string> _getDefaultName;

        public string NameOverride { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a tooltip to display for the header
        /// </summary>
        public string? Tooltip { get; set; }

        public DisplayNameModel(Func<string> getDefaultName)
        {
            _getDefaultName = getDefaultName;
        }

        /// <summary>
        /// An empty override counts as unset, so the default name is used.
        /// </summary>
        public string Name => !string.IsNullOrEmpty(NameOverride) ? NameOverride : _getDefaultName();
    }
}
