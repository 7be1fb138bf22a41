using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolmeLix.Bridge;
using EldaDex.Settings.Models;
using EldaDex.Settings.ViewModels;
using KeyBinding = EldaDex.Settings.ViewModels.BindingViewModel.KeyBinding;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Utility.Logging;
using Plot_and_Store.Properties;
using IxdaVik.Resources;
using Microsoft.Extensions.Logging;

namespace Plot_and_Store.ViewModel.Settings.Keybindings
{
	/// <summary>
	/// The view model for the <see cref="KeyBindingTab"/>.
	/// </summary>
	public class KeyBindingTabViewModel : PropertyChangedBase, ISettingsTab
	{
		/// <summary>
		/// Provides a subset of a <see cref="KeyBinding"/> identified by <see cref="Name"/>.
		/// </summary>
		public class BindingGroup : PropertyChangedBase
		{
			private KeyBinding _selectedBinding;

			public KeyBindingTabViewModel keyBindingTabViewModel;

			/// <summary>
			/// The name of the group. Corresponds to <see cref="Plot_and_Store.Properties.Resources.CollectionMenuControls"/> and <see cref="Plot_and_Store.Properties.Resources.PlotControls"/>
			/// </summary>
			public string Name { get; set; }

			/// <summary>
			/// An <see cref="ObservableCollection{T}"/> of <see cref="KeyBinding"/>.
			/// </summary>
			public ObservableCollection<KeyBinding> Fields { get; set; }

			public BindingGroup(KeyBindingTabViewModel keyBindingTabViewModel) { 
				this.keyBindingTabViewModel = keyBindingTabViewModel;
			}

			/// <summary>
			/// The <see cref="KeyBinding"/> that stores the value (if any) that is currently being viewed.
			/// </summary>
			public KeyBinding SelectedBinding
			{
				get { return _selectedBinding; }
				set
				{
					_selectedBinding = value;

					// Setting null skips UpdateSelected. UpdateSelected assigns null to the other
					// groups, so without this check each of those assignments would call back into
					// it.
					if (null != value)
						keyBindingTabViewModel.UpdateSelected(this);

					RaisePropertyChanged();
				}
			}
		}

		private readonly ILogger<KeyBindingTabViewModel> _logger;
		private readonly IOverlayContent _settingsOverlayContent;
		private readonly String _logDirectoryPath;

        /// <summary>
        /// Event that notifies the containing dialog to close when raised.
        /// </summary>
        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;

		bool _waiting;
		/// <summary>
		/// True if currently waiting for a key input.
		/// False otherwise.
		/// </summary>
		public bool WaitingForKey
		{
			get => _waiting;
			set => SetProperty(ref _waiting, value);
		}

		/// <summary>
		/// Provides all valid <see cref="BindingGroup"/> contained in this <see cref="KeyBindingTabViewModel"/>.
		/// </summary>
		public ObservableCollection<BindingGroup> BindingsGroups { get; } = new();

		/// <summary>
		/// Returns the first BindingGroup containing a selected KeyBinding.
		/// </summary>
		public BindingGroup SelectedGrouping =>
			BindingsGroups.FirstOrDefault(group => group.SelectedBinding is not null);

		/// <summary>
		/// The <see cref="KeyBinding"/> (if any) that is currently being viewed.
		/// </summary>
		public KeyBinding SelectedBinding => SelectedGrouping?.SelectedBinding;

		/// <summary>
		/// Initializes a new instance of <see cref="KeyBindingTabViewModel"/>.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="settingsOverlayContent">The displaying overlay.</param>
		public KeyBindingTabViewModel(ILogger<KeyBindingTabViewModel> logger, IOverlayContent settingsOverlayContent)
		{
			_logger = logger;
			_settingsOverlayContent = settingsOverlayContent;
			ChangeKeyBinding = new DelegateCommand(OnChangeKey);
            ResetKeyBinding = new DelegateCommand(OnResetKey);
            CancelCommand = new DelegateCommand(OnCancel);

            BindingsGroups.Add(new BindingGroup(this)
			{
				Name = Resources.PlotControls,
				Fields = SingletonKeybindingReference.PlotterFields,
			});

			BindingsGroups.Add(new BindingGroup(this)
			{
				Name = Resources.CollectionMenuControls,
				Fields = SingletonKeybindingReference.TcuFields,
			});

			// The first binding of the first group starts out selected. First() throws if either
			// collection is empty.
			var first = BindingsGroups.First();
			first.SelectedBinding = first.Fields.First();
		}
        #region Singleton
        public BindingViewModel SingletonKeybindingReference => MasterBridge.Instance.SettingsManager.KeyActionViewModel;
        #endregion
        #region KeyDown Event Handler
        public void BindingKeyDown(object sender, KeyEventArgs e)
		{
			// Key presses are ignored unless ChangeKeyBinding has armed the capture.
			if (!WaitingForKey)
				return;

			if (!KeyBindingSettingsModel.LegalKey(e.Key))
			{
				CustomMessageBox.Show(Resources.UnsupportedKey, Resources.TheKeyPressedIsNotSupportedPleaseTryAnotherKey, MessageBoxButton.OK);
				return;
			}


			// SelectedGrouping is null when no group has a selection, and the key press is then
			// dropped.
			if (SelectedGrouping is var selectedGroup && selectedGroup is not null)
			{
				var binding = SelectedBinding;
				var proceed = true;
				// Conflicts are searched only within the selected group, so the same key may be
				// bound once in each group. The list can include the selected binding itself if it
				// already holds this key.
				var sameKeyBindings = selectedGroup.Fields.Where(val => val.BoundKey == e.Key).ToList();
				// Pressing the key the action already has skips the prompt.
				if (e.Key != binding.BoundKey && sameKeyBindings.Any())
				{
					proceed = CustomMessageBox.Show(Resources.ReuseBinding, Resources.TheKeyIsAlreadyBoundToAnotherAction, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
				}
				// On "No" WaitingForKey stays true, so the next key press is captured as another
				// attempt.
				if (proceed)
				{
					// Other holders of the key are cleared before it is assigned, so no two fields
					// in the group share a key. The selected binding may be cleared here and is
					// then set again just below.
					foreach (var field in sameKeyBindings)
						field.SetKey(null);

					SelectedBinding.SetKey(e.Key);
					WaitingForKey = false;
				}
			}
		}
        #endregion
		#region ISettingsTab
		public string TabName => Resources.KeyBindings;
		#endregion
		#region ICommands
		public ICommand ChangeKeyBinding { get; }
		public ICommand ResetKeyBinding { get; }
		public ICommand CancelCommand { get; }
		#endregion
		#region Command Functions
		private void OnResetKey(object obj)
		{
			SingletonKeybindingReference.Reset();
		}

		private void OnChangeKey(object obj)
		{
			// Capture is only armed while some binding is selected.
			if (SelectedBinding is not null)
				WaitingForKey = true;
		}

		private void OnCancel(object obj)
		{
			WaitingForKey = false;
		}
		#endregion
		#region Helper Functions
		/// <summary>
		/// Load the key bindings page.
		/// </summary>
		public void Load()
		{
			// Both Load and Unload drop any pending capture, so reopening the tab does not swallow
			// a key press.
			WaitingForKey = false;
		}

		/// <summary>
		/// Unload the key bindings page.
		/// </summary>
		public void Unload()
		{
			WaitingForKey = false;
		}

		/// <summary>
		/// Update the <see cref="SelectedBinding"/> by unselecting all other <see cref="BindingGroup"/>
		/// </summary>
		/// <param name="selected">The <see cref="BindingGroup"/> currently being viewed.</param>
		public void UpdateSelected(BindingGroup selected)
		{
			foreach (var group in BindingsGroups)
			{
				// Groups are compared by reference, so only the passed instance keeps its
				// selection.
				if (!ReferenceEquals(group, selected))
				{
					group.SelectedBinding = null;
				}
			}
		}
		#endregion
	}
}
