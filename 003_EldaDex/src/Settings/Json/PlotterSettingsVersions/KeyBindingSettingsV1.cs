/*
 * Version 1 layout of the key binding settings JSON, turned into the current
 * KeyBindingSettingsModel by passing its bindings map on.
 */
using EldaDex.API.Configuration.Json;
using EldaDex.Settings.Models;
using System.Collections.Generic;

namespace EldaDex.Settings.Json.PlotterSettingsVersions
{
    internal class KeyBindingSettingsV1 : VersionedJsonModel<KeyBindingSettingsModel>
    {
        private const int VERSION = 1;

        public KeyBindingSettingsV1() : base(VERSION) { }

        /// <summary>
        /// Starts as a new dictionary copied from the default action-to-key map, so JSON without
        /// Bindings yields the defaults.
        /// </summary>
        public Dictionary<int, int> Bindings { get; set; } = new Dictionary<int, int>(KeyBindingSettingsModel.DefaultActionsToKeys);

        internal override KeyBindingSettingsModel ConvertToLatestModelVersion()
        {
            return new KeyBindingSettingsModel(Bindings);
        }
    }
}
