using EldaDex.API.Configuration.Json;
using EldaDex.Settings.ViewModels;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Windows.Input;

namespace EldaDex.Settings.Models;

/// <summary>
/// Key bindings (stored as keybinding settings version 1): each <see cref="KeyBoundAction"/> (as int) to its <see cref="Key"/> (as int).
/// </summary>
public class KeyBindingSettingsModel : IVersionedModel
{
    public static readonly IReadOnlyDictionary<int, int> DefaultActionsToKeys = new Dictionary<int, int>
    {
        { (int)KeyBoundAction.PlaceEventMarker, (int)Key.M },
        { (int)KeyBoundAction.PlaceEventMarkerPair, (int)Key.P },
        { (int)KeyBoundAction.GoToLiveTrace, (int)Key.L },
        { (int)KeyBoundAction.ScanSensors, (int)Key.S },
        { (int)KeyBoundAction.PlaceEventMarkerGroup, (int)Key.G },
    };

    public KeyBindingSettingsModel(Dictionary<int, int> bindings)
    {
        Bindings = bindings;
    }

    [JsonPropertyOrder(-1)]
    public int Version { get; } = 1;
    public Dictionary<int, int> Bindings { get; set; }

    /// <summary>
    /// Letters, digits and function keys can be bound.
    /// </summary>
    public static bool LegalKey(Key key)
    {
        return (key >= Key.A && key <= Key.Z) || (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9) || (key >= Key.F1 && key <= Key.F12);
    }
}
