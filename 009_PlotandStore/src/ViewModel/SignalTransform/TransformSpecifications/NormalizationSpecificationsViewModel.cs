/*
 * Holds the normalization settings: a window size and either a time range or a manually placed
 * peak value, both backed by the plot's range-selection and horizontal-line annotations. The range
 * and peak options disable each other, and Apply hands the current choices to the processor.
 */
using Evrelix.Plotter.ViewModel.Annotations;
using EldaDex.API.Transforms;
using EldaDex.Models.Enums;
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;
using Plotter.ViewModel.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plot_and_Store.ViewModel.SignalTransform.TransformSpecifications;

// Represents Normalization specs and their logic
public class NormalizationSpecificationsViewModel : PropertyChangedBase, ITransformSpecifications
{
    private double _selectedWindowSize;
    private bool _rangeSelectionEnabled = true;
    private bool _inputPeakEnabled = true;

    public StaticTransformType TransformType { get; } = StaticTransformType.Normalization;
    /// <summary>
    /// Keys are display labels and values are the labelled milliseconds in seconds, e.g. the 150 ms
    /// option maps to 0.15.
    /// </summary>
    public Dictionary<string, double> WindowSizeOptions { get; } = new()
    {
        { string.Format(Resources.High0Ms, 300), 0.3 },
        { string.Format(Resources.Medium0Ms, 150), 0.15 },
        { string.Format(Resources.Low0Ms, 50), 0.05 }
    };

    public NormalizationSpecificationsViewModel(RangeSelectionAnnotationViewModel rangeSelectionViewModel, HorizontalLineViewModel horizontalLineViewModel)
    {
        // Starts from the value of the first option the dictionary yields.
        _selectedWindowSize = WindowSizeOptions.FirstOrDefault().Value;
        RangeSelectionViewModel = rangeSelectionViewModel;
        HorizontalLineViewModel = horizontalLineViewModel;
        // Hiding the line at construction means the peak-value option starts off.
        horizontalLineViewModel.IsHidden = true;
    }

    public string Name => Resources.Normalization;

    public double SelectedWindowSize
    {
        get => _selectedWindowSize;
        set
        {
            SetProperty(ref _selectedWindowSize, value);
        }
    }

    public RangeSelectionAnnotationViewModel RangeSelectionViewModel { get; }
    public HorizontalLineViewModel HorizontalLineViewModel { get; }

    public bool RangeSelection
    {
        get { return RangeSelectionViewModel.RangeSelection; }
        set
        {
            RangeSelectionViewModel.RangeSelection = value;
            // Turning range selection on disables the peak-value option, and turning it off
            // enables it again.
            InputPeakEnabled = !value;
            RaisePropertyChanged(nameof(RangeSelection));
        }
    }

    public bool RangeSelectionEnabled
    {
        get => _rangeSelectionEnabled;
        set => SetProperty(ref _rangeSelectionEnabled, value);
    }
    /// <summary>
    /// Start and end time pass straight through to the annotation without raising change
    /// notifications here.
    /// </summary>
    public double StartTime
    {
        get { return RangeSelectionViewModel.StartTime; }
        set { RangeSelectionViewModel.StartTime = value; }
    }

    public double EndTime
    {
        get { return RangeSelectionViewModel.EndTime; }
        set { RangeSelectionViewModel.EndTime = value; }
    }

    public bool InputPeakValue
    {
        get => !HorizontalLineViewModel.IsHidden;
        set
        {
            HorizontalLineViewModel.IsHidden = !value;
            // The reverse lock: a visible peak line disables the range-selection option.
            RangeSelectionEnabled = !value;
            RaisePropertyChanged(nameof(InputPeakValue));
        }
    }

    public bool InputPeakEnabled
    {
        get => _inputPeakEnabled;
        set => SetProperty(ref _inputPeakEnabled, value);
    }

    // Apply the normalization to the channels
    public void Apply(List<Guid> channels, TrialMultiStaticTransformProcessor staticProcessor)
    {
        // The line's Y value is passed only while the peak line is visible; otherwise null is
        // passed.
        staticProcessor.RunNormalizationAndApplyToTrial(channels, SelectedWindowSize, RangeSelection, StartTime, EndTime, InputPeakValue ? HorizontalLineViewModel.YValue : null);
    }
}
