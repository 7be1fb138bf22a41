/*
 * A channel view model for MVC calibration with exactly two fixed, manually entered points: at
 * rest with output 0 and max effort with output 100. The output unit is forced to percent. A model
 * with any other point count is reset to two new points with empty inputs; otherwise the existing
 * points are found by their output values. Error changes on either point re-raise DisplayName,
 * whose validation reports an uncalibrated channel while either point has errors. The two points
 * are built directly rather than through AddDataPoint, so they are not in DataPoints and the
 * subscribe hooks stay empty.
 */
using IxdaVik.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Evrelix.CalibrationModule.Properties;
using BrariRel.Model;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.Channels.Abstract;
using BrariRel.ViewModel.DataPoints;
using BrariRel.ViewModel.DataPoints.Abstract;

namespace BrariRel.ViewModel.Channels;

internal class MVCChannelViewModel : BaseChannelViewModel
{
    private readonly DelegateCommand _requestFocusCommand;

    private bool _isFocused;

    public MVCChannelViewModel(ChannelModel model) : base(model)
    {
        // Ensure the correct amount of data points
        if (Model.DataPoints.Count != 2)
        {
            // Drops whatever was there, for example one or three points, before adding the two
            // fixed ones.
            Model.DataPoints.Clear();

            // At Rest gets added automatically
            var atRestModel = new DataPointModel
            {
                Channel = Model,
                Name = Resources.AtRest,
                OutputValue = 0,
                InputValue = null,
            };
            Model.DataPoints.Add(atRestModel);
            AtRest = new ManuallyEnteredDataPointViewModel(atRestModel, this.InputUnit);

            // Max effort gets added automatically
            var maxEffortModel = new DataPointModel
            {
                Channel = Model,
                Name = Resources.AtMaxEffort,
                OutputValue = 100,
                InputValue = null,
            };
            Model.DataPoints.Add(maxEffortModel);
            MaxEffort = new ManuallyEnteredDataPointViewModel(maxEffortModel, this.InputUnit);
        }
        else
        {
            // Single throws InvalidOperationException unless exactly one of the two points has
            // output 0, for example when both are 0. The same holds for 100 below.
            AtRest = new ManuallyEnteredDataPointViewModel(
                Model.DataPoints.Single(d => d.OutputValue == 0),
                InputUnit
            );

            MaxEffort = new ManuallyEnteredDataPointViewModel(
                Model.DataPoints.Single(d => d.OutputValue == 100),
                InputUnit
            );
        }

        // Set after both points exist. Percent matches the 0 and 100 outputs, and the setter also
        // stores it on the model.
        SelectedOutputUnit = _unitHelper.ToString(Unit.Percent);
        // Hook up to ErrorsChanged
        AtRest.ErrorsChanged += OnDataPointErrorsChanged;
        MaxEffort.ErrorsChanged += OnDataPointErrorsChanged;
        // Any other error change re-raises DisplayName so the channel label refreshes.
        ErrorsChanged += OnErrorsChanged;

        _requestFocusCommand = new DelegateCommand(OnRequestFocus);
    }

    /// <summary>
    /// ToString of the model; validation attaches its error to this property.
    /// </summary>
    public string DisplayName => ToString();

    public bool IsFocused
    {
        get => _isFocused;
        private set => SetProperty(ref _isFocused, value);
    }

    public DataPointViewModel MaxEffort { get; }

    public DataPointViewModel AtRest { get; }

    public ICommand RequestFocusCommand => _requestFocusCommand;

    private void OnRequestFocus(object? obj)
    {
        InvokeRequestFocus();
    }

    public override void OnReceiveFocus()
    {
        IsFocused = true;
    }

    public override void RemoveFocus()
    {
        IsFocused = false;
    }

    protected override void SubscribeToEvents(DataPointViewModel viewModel)
    {
        // Events are not used, leaving to prevent implementation errors
    }

    protected override void UnsubscribeFromEvents(DataPointViewModel viewModel)
    {
        // Events are not used, leaving to prevent implementation errors
    }

    private void OnErrorsChanged(object? sender, DataErrorsChangedEventArgs e) 
    { 
        // Skipped for DisplayName's own error change, so that update does not raise DisplayName
        // again.
        if (e.PropertyName != nameof(DisplayName))
        {
            // Pass-through error change updates DisplayName
            RaisePropertyChanged(nameof(DisplayName));
        }
    }

    private void OnDataPointErrorsChanged(object? sender, DataErrorsChangedEventArgs e)
    {
        // Pass-through error change updates DisplayName
        RaisePropertyChanged(nameof(DisplayName));
    }

    /// <summary>
    /// For example, if AtRest has an input error, DisplayName carries the "not calibrated" message
    /// until both points are valid.
    /// </summary>
    protected override string ValidateProperty(string propertyName) => 
        (propertyName == nameof(DisplayName) && (AtRest.HasErrors || MaxEffort.HasErrors))
            ? Resources.ChannelHasNotBeenCalibrated
            : "";
}
