/*
 * Overlay content that shows an in-stream calibration message and its progress as a percentage.
 * Setting CalibrationPercentage also updates CalibrationPercentageString, the text form for
 * display. HideCalibrationOverlay raises CloseRequested so the host can dismiss the overlay.
 */
using System;
using System.Windows.Threading;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

namespace Plotter.ViewModel.Overlay
{
	public class InStreamCalibrationOverlayViewModel : PropertyChangedBase, IOverlayContent
	{
		private string _message;
		private string _calibrationPercentageString;
		private int _calibrationPercentage;

		private DispatcherTimer _timer;
		private Boolean _timerStarted;

		public InStreamCalibrationOverlayViewModel()
		{
			// The text reads "0" before any progress has been reported.
			CalibrationPercentageString = "0";
		}

		public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;

		/// <summary>
		/// Plain auto-property that raises no change notification.
		/// </summary>
		public Guid CalibrationChannelGuid { get; set; }

		public string Message
		{
			get => _message;
			set
			{
				_message = value;
				RaisePropertyChanged(nameof(Message));
			}
		}

		public int CalibrationPercentage
		{
			get => _calibrationPercentage;
			set
			{
				_calibrationPercentage = value;
				SetProperty(ref _calibrationPercentage, value);
				// Raised explicitly because the field has already been written above, so the
				// change is announced whatever SetProperty reports.
				RaisePropertyChanged(nameof(CalibrationPercentage));
				// Keeps the text in step with the number, e.g. 42 becomes "42".
				CalibrationPercentageString = value.ToString();
			}
		}

		public string CalibrationPercentageString
		{
			get => _calibrationPercentageString;
			set
			{
				_calibrationPercentageString = value;
				SetProperty(ref _calibrationPercentageString, value);
				RaisePropertyChanged(nameof(CalibrationPercentageString));
			}
		}

		public void HideCalibrationOverlay()
		{
			CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
		}

		public void Load()
		{

		}

		private void ReportCalibrationProgress()
		{
			// Resyncs the text from the current numeric percentage.
			CalibrationPercentageString = CalibrationPercentage.ToString();
		}
	}
}
