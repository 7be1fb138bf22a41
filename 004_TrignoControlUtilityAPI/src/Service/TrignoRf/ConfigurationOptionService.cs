/*
 * Tracks which value is chosen for each configuration option and keeps every value's blocked flag
 * in line with those choices. Picks go through SelectValue, which toggles the owning option,
 * recomputes blocks and may fill in options left with a single choice. ClearSelected undoes
 * clearable picks. The option and value objects are shared, so the flags set here are seen by
 * anything else holding them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrignoControlUtility_API.Model.TrignoRf;

namespace TrignoControlUtility_API.Service.TrignoRf {
	internal class ConfigurationOptionService
	{
		#region Fields
		private bool _doAutocomplete;
		private readonly ICollection<ConfigurationOptionModel> _optionModels;
		private readonly ICollection<ConfigurationValueModel> _selectedValues;
		#endregion

		#region Constructor(s)
		public ConfigurationOptionService(
			ICollection<ConfigurationOptionModel> optionModels, 
			bool doAutocomplete)
		{
			_optionModels = optionModels;
			_doAutocomplete = doAutocomplete;
			_selectedValues = [];

			// Seeds the selection list from values already chosen on the models, so their blocks
			// apply from the start.
			foreach (var option in _optionModels)
				if (option.SelectedValue != null)
					_selectedValues.Add(option.SelectedValue);

			UpdateBlockedValues();
		}
		#endregion

		#region Properties
		public bool DoAutocompleteConfigurations
		{
			get => _doAutocomplete;
			set
			{
				_doAutocomplete = value;
				if (DoAutocompleteConfigurations)
					SelectRemainingValues();
			}
		}
		#endregion

		#region Methods
		public void ClearSelected()
		{
			foreach (var option in _optionModels)
			{
				if (option.CanClear) 
				{
					_selectedValues.Remove(option.SelectedValue);
					option.SelectedValue = null;
				}
			}

			UpdateBlockedValues();
		}

		public void SelectValue(ConfigurationValueModel value)
		{
			// A blocked value is ignored outright: no selection changes and no event is raised.
			if (!value.IsBlocked)
			{
				foreach (var option in _optionModels)
				{
					if (option.Values.Contains(value))
					{
						Select(option, value);
						break;
					}
				}
				UpdateBlockedValues();

				if (DoAutocompleteConfigurations)
					SelectRemainingValues();
			}
		}

		private void Select(ConfigurationOptionModel option, ConfigurationValueModel value)
		{
			if (option.SelectedValue != null)
				_selectedValues.Remove(option.SelectedValue);

			// Picking the value that is already selected clears it when the option allows
			// clearing, so a second pick acts as a toggle.
			if (option.SelectedValue == value && option.CanClear)
			{
				option.SelectedValue = null;
				_selectedValues.Remove(option.SelectedValue);
			}
			else
			{
				option.SelectedValue = value;
				_selectedValues.Add(option.SelectedValue);
			}
			SelectedValueChanged?.Invoke(this, EventArgs.Empty);
		}

		private void SelectRemainingValues()
		{
			foreach (var option in _optionModels)
			{
				if (option.IsVisible && option.SelectedValue == null)
				{
					var values = new List<ConfigurationValueModel>();
					foreach (var value in option.Values)
						if (!value.IsBlocked)
							values.Add(value);

					// Only an option left with exactly one unblocked value is filled. Blocks are
					// refreshed at once so that later options in this pass see them, but earlier
					// options are not revisited.
					if (values.Count == 1)
					{
						Select(option, values.First());
						UpdateBlockedValues();
					}
				}
			}

			UpdateBlockedValues();
		}

		/// <summary>
		/// Blocks are rebuilt from scratch: every flag is cleared, then each selected value blocks
		/// its listed values. A value blocked by two selections therefore stays blocked until both
		/// are gone.
		/// </summary>
		private void UpdateBlockedValues()
		{
			foreach (var option in _optionModels)
				foreach (var value in option.Values)
					value.IsBlocked = false;
			foreach (var value in _selectedValues)
				foreach (var blockedValue in value.BlockedValues)
					blockedValue.IsBlocked = true;
		}
		#endregion

		#region Events
		public event EventHandler? SelectedValueChanged;
		#endregion
	}
}
