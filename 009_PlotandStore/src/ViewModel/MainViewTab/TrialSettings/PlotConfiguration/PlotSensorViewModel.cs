/*
 * Represents one sensor in the plot configuration, with its plot options and their channels built
 * by PlotOptionsUtility. Selection flows both ways. Toggling the sensor or its live-trace flags
 * pushes selection down to options and channels, while each option's OptionChangedEvent pulls the
 * sensor's IsSelected back up from the options. The shared _isUpdatingSensor flag stops those two
 * directions from re-entering each other. Selection changes end by recomputing
 * AreAnyLiveTracesSelected and raising ConfigChangedEvent for listeners.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Model.Configuration;
using Plotter.Enums;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;

namespace Plot_and_Store.ViewModel.MainViewTab.TrialSettings.PlotConfiguration
{
	public class PlotSensorViewModel : PropertyChangedBase
	{
		private bool _isSelected;
		private bool _isSensorNumVisible;
		private bool _isLiveTraceVisible;
		private bool _isLiveTraceSelected;
		private bool _areAnyLiveTracesSelected;
		private string _name;
		private AComponentDto _sensor;
		/// <summary>
		/// One stack id per sensor, shared by all of its DynamicEmg options.
		/// </summary>
		private Guid _stackGuid;
		private int _sensorNumber;
		private bool _isDropdownVisible;
		/// <summary>
		/// Re-entrancy guard: set while this class itself changes options or channels, so the
		/// resulting option events do not recompute or push selection again.
		/// </summary>
		private bool _isUpdatingSensor;

		private readonly DelegateCommand _toggleDropdown;

		public event EventHandler<EventArgs>? ConfigChangedEvent;

		public PlotSensorViewModel(AComponentDto sensor)
		{
			_sensor = sensor;
			_toggleDropdown = new DelegateCommand(ToggleDropdown);

			// Runs before Options is filled, so the setter skips propagation and the live-trace
			// update.
			IsSelected = true;
			SensorName = _sensor.Name;
			IsSensorNumVisible = false;
			IsDropdownVisible = true;

			// Only RF sensors get a number, and the SensorNumber setter is what makes it visible.
			if (sensor is RfComponentDto dto)
			{
				SensorNumber = dto.SensorNumber;
			}
			_stackGuid = Guid.NewGuid();

			FillPlotOptions();
		}

		public Guid SensorGuid => _sensor.SensorGuid;

		public ObservableCollection<PlotOptionViewModel> Options { get; set; }

		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				if (_isSelected == value)
				{
					return;
				}

				SetProperty(ref _isSelected, value);

				if (!_isUpdatingSensor && Options != null)
				{
					_isUpdatingSensor = true;
					// Example: an option whose channels are all inactive ends up deselected and
					// disabled, while an option with one active channel is enabled and selected
					// along with that channel.
					if (IsSelected)
					{
						foreach (var opt in Options)
						{
							foreach (var channel in opt.Channels.Where(c => c.IsChannelActive))
							{
								channel.IsEnabled = true;
								channel.IsSelected = true;
							}
							var test = opt.Channels.Any(channel => channel.IsChannelActive);
							opt.IsSelected = test;
							opt.IsEnabled = test;
						}
					}
					else
					{
						foreach (var opt in Options)
						{
							foreach (var channel in opt.Channels)
							{
								channel.IsSelected = false;
							}
						}
					}
					_isUpdatingSensor = false;
				}
				UpdateAreAnyLiveTracesVisible();
				ConfigChangedEvent?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
			}
		}

		public string SensorName
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		public int SensorNumber
		{
			get => _sensorNumber;
			set
			{
				SetProperty(ref _sensorNumber, value);
				IsSensorNumVisible = true;
			}
		}

		public bool IsSensorNumVisible
		{
			get => _isSensorNumVisible;
			set => SetProperty(ref _isSensorNumVisible, value);
		}

		public bool IsLiveTraceSelected
		{
			get => _isLiveTraceSelected;
			set
			{
				if (_isLiveTraceSelected == value)
				{
					return;
				}

				SetProperty(ref _isLiveTraceSelected, value);

				if (_isUpdatingSensor)
				{
					return;
				}

				_isUpdatingSensor = true;
				// Only DynamicEmg options count as live traces, and they stay enabled in both
				// branches.
				var liveTracePlotOptions = Options.Where(o => o.PlotType == PlotType.DynamicEmg);
				if (value)
				{
					
					foreach (var liveTracePlotOption in liveTracePlotOptions)
					{
						liveTracePlotOption.IsEnabled = true;
						liveTracePlotOption.IsSelected = true;
					}
				}
				else
				{	
					foreach (var liveTracePlotOption in liveTracePlotOptions)
					{
						liveTracePlotOption.IsSelected = false;
						liveTracePlotOption.IsEnabled = true;
					}
				}
				_isUpdatingSensor = false;

				UpdateAreAnyLiveTracesVisible();
				ConfigChangedEvent?.Invoke(this, new PropertyChangedEventArgs("IsLiveTraceSelected"));
			}
		}

		public bool AreAnyLiveTracesSelected
		{
			get => _areAnyLiveTracesSelected;
			set
			{
				if (_areAnyLiveTracesSelected == value)
				{
					return;
				}

				SetProperty(ref _areAnyLiveTracesSelected, value);
				// When UpdateAreAnyLiveTracesVisible recomputes this from the options, it already
				// matches them: false means none is selected, true means at least one is. In that
				// case the helper changes no option.
				UpdateAllLiveTracesSelected();
				ConfigChangedEvent?.Invoke(this, new PropertyChangedEventArgs("IsLiveTraceSelected"));
			}
		}

		public ICommand ToggleDropdownCommand => _toggleDropdown;

		public bool IsDropdownVisible
		{
			get => _isDropdownVisible;
			set
			{
				SetProperty(ref _isDropdownVisible, value);
				ConfigChangedEvent?.Invoke(this, new PropertyChangedEventArgs("IsDropdownVisible"));
			}
		}

		private void ToggleDropdown(object obj)
		{
			IsDropdownVisible = !IsDropdownVisible;
			ConfigChangedEvent?.Invoke(this, new PropertyChangedEventArgs("IsDropdownVisible"));
		}

		private void FillPlotOptions()
		{
			var plotOptions = new PlotOptionsUtility();
			Options = plotOptions.GetPlotOptions(_sensor);
			UpdateAreAnyLiveTracesVisible();

			foreach (var o in Options)
			{
				o.OptionChangedEvent += Option_OptionChangedEvent;
				// MVC always starts deselected, and OneShot does too unless the sensor is a
				// BaseComponentDto.
				if (o.PlotType == PlotType.MVC || (_sensor is not BaseComponentDto &&
					o.PlotType == PlotType.OneShot))
				{
					o.IsSelected = false;
				}
				else if (o.PlotType == PlotType.DynamicEmg)
				{
					o.IsInStack = true;
					o.StackId = _stackGuid;
				}
				else if (o.PlotType == PlotType.Orientation)
				{
					o.AreChannelsManipulatable = false;
				}
			}
		}

		private void Option_OptionChangedEvent(object sender, EventArgs e)
		{
			if (_isUpdatingSensor)
			{
				return;
			}

			_isUpdatingSensor = true;
			// The sensor is selected exactly when at least one option is. The guard makes the
			// IsSelected setter skip pushing that value back down to the channels.
			if (Options.All(option => !option.IsSelected))
			{
				IsSelected = false;
			}
			else
			{
				IsSelected = true;
			}
			_isUpdatingSensor = false;

			UpdateAreAnyLiveTracesVisible();
			ConfigChangedEvent?.Invoke(this, new EventArgs());
		}

		private void UpdateAreAnyLiveTracesVisible()
		{
			if (Options != null)
			{
				// Assigning through the property means an unchanged value returns early, which
				// ends the cascade.
				AreAnyLiveTracesSelected = Options.Where(o => 
					o.PlotType == PlotType.DynamicEmg).Any(t => t.IsSelected);
			}
		}

		private void UpdateAllLiveTracesSelected()
		{
			var liveTracePlotOptions = Options.Where(o => o.PlotType == PlotType.DynamicEmg);
			
			_isUpdatingSensor = true;
			// If none are wanted, every live trace is deselected. If some are wanted but none is
			// selected, all are selected and enabled. Otherwise the current choice is kept.
			if (!AreAnyLiveTracesSelected)
			{
				foreach (var liveTracePlot in liveTracePlotOptions)
				{
					liveTracePlot.IsSelected = false;
				}
			}
			else if (Options.Where(o => o.PlotType == PlotType.DynamicEmg).All(t => !t.IsSelected))
			{
				foreach (var liveTracePlot in liveTracePlotOptions)
				{
					liveTracePlot.IsSelected = true;
					liveTracePlot.IsEnabled = true;
				}
			}
			_isUpdatingSensor = false;
			// Called after the guard is cleared so it runs in full and re-derives IsSelected from
			// the updated options.
			Option_OptionChangedEvent(new object(), new EventArgs());
		}
	}
}
