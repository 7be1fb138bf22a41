/*
 * Serves key bindings to the plotter and the control utility from the key binding dictionary in
 * the shared settings. Each KeyBinding reads its key from that dictionary when asked, writes
 * changes straight into it and saves the whole settings file at once. Reset replaces the
 * dictionary with a copy of the defaults. The five accessor methods look bindings up by action.
 */
using EldaDex.Properties;
using EldaDex.Settings.Models;
using Evrelix.Plotter.Interface;
using IxdaVik.BaseClasses;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TrignoControlUtility_API.ViewModel;

namespace EldaDex.Settings.ViewModels;

/// <summary>
/// The key bound to each <see cref="KeyBoundAction"/>, kept in the key binding settings and saved on change.
/// </summary>
public class BindingViewModel : IPlotterSettingsKeyBinding, ITCUSettingsKeyBinding
{
    private readonly SettingsManager _settingsManager;

    public BindingViewModel(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
        // There are four plotter actions and one control utility action. Get searches both lists,
        // so any action an accessor asks for must appear in one of them.
        PlotterFields = new ObservableCollection<KeyBinding>
        {
            new KeyBinding(this, KeyBoundAction.PlaceEventMarker, Resources.AddEventMarker),
            new KeyBinding(this, KeyBoundAction.PlaceEventMarkerPair, Resources.AddEventMarkerPair),
            new KeyBinding(this, KeyBoundAction.PlaceEventMarkerGroup, Resources.AddEventMarkerGroup),
            new KeyBinding(this, KeyBoundAction.GoToLiveTrace, Resources.GoToLiveTrace),
        };
        TcuFields = new ObservableCollection<KeyBinding>
        {
            new KeyBinding(this, KeyBoundAction.ScanSensors, Resources.ScanSensors),
        };
    }

    /// <summary>
    /// Read again on each access, so bindings reflect whichever dictionary the settings currently
    /// hold, including one replaced by Reset.
    /// </summary>
    private KeyBindingSettingsModel Model => _settingsManager.Settings.KeyBindingSettings;

    public ObservableCollection<KeyBinding> PlotterFields { get; }
    public ObservableCollection<KeyBinding> TcuFields { get; }

    public IPlotterActionKeyBinding PlaceEventMarker() => Get(KeyBoundAction.PlaceEventMarker);
    public IPlotterActionKeyBinding PlaceEventMarkerPair() => Get(KeyBoundAction.PlaceEventMarkerPair);
    public IPlotterActionKeyBinding GoToLiveTrace() => Get(KeyBoundAction.GoToLiveTrace);
    public IPlotterActionKeyBinding PlaceEventMarkerGroup() => Get(KeyBoundAction.PlaceEventMarkerGroup);
    public ITCUActionKeyBinding ScanSensors() => Get(KeyBoundAction.ScanSensors);

    /// <summary>
    /// Puts every action back on its default key.
    /// </summary>
    public void Reset()
    {
        // A copy, so later SetKey calls change this dictionary and not the shared defaults.
        Model.Bindings = new(KeyBindingSettingsModel.DefaultActionsToKeys);
        _settingsManager.SaveSettings();
        // Existing KeyBinding objects show the new keys only after they raise their change
        // notifications.
        foreach (var binding in PlotterFields.Concat(TcuFields)) binding.Refresh();
    }

    /// <summary>
    /// First throws when neither list has a binding for the action.
    /// </summary>
    private KeyBinding Get(KeyBoundAction action) => PlotterFields.Concat(TcuFields).First(b => b.Action == action);

    public class KeyBinding : PropertyChangedBase, IPlotterActionKeyBinding, ITCUActionKeyBinding
    {
        private readonly BindingViewModel _owner;

        public KeyBinding(BindingViewModel owner, KeyBoundAction action, string name)
        {
            _owner = owner;
            Action = action;
            Name = name;
        }

        public KeyBoundAction Action { get; }
        public string Name { get; }

        /// <summary>
        /// Null when the action has no entry, for example after SetKey(null).
        /// </summary>
        public Key? BoundKey => _owner.Model.Bindings.TryGetValue((int)Action, out var key) ? (Key)key : null;

        public string BoundKeyRepresentation => BoundKey?.ToString() ?? string.Empty;

        /// <summary>
        /// Binds the key to this action (null unbinds it) and saves the settings.
        /// </summary>
        public void SetKey(Key? key)
        {
            // The indexer adds or replaces this action's entry and leaves the other actions'
            // entries as they are.
            if (key is null) _owner.Model.Bindings.Remove((int)Action);
            else _owner.Model.Bindings[(int)Action] = (int)key.Value;
            // Each change is saved at once, before the view is notified.
            _owner._settingsManager.SaveSettings();
            Refresh();
        }

        internal void Refresh()
        {
            RaisePropertyChanged(nameof(BoundKey));
            RaisePropertyChanged(nameof(BoundKeyRepresentation));
        }

        /// <summary>
        /// A binding to Key.M ends in ": M"; an unbound action ends in the colon and a space.
        /// </summary>
        public override string ToString() => $"{Name}: {BoundKeyRepresentation}";
    }
}
