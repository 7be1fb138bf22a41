/*
 * Holds the RMS window size choice and, on Apply, runs the processor's RMS transform over the
 * given channels with that window.
 */
using EldaDex.API.Transforms;
using EldaDex.Models.Enums;
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plot_and_Store.ViewModel.SignalTransform.TransformSpecifications;
// Rms Spec viewmodel
public class RmsSpecificationsViewModel : PropertyChangedBase, ITransformSpecifications
{
    private double _selectedWindowSize;
    /// <summary>
    /// Labels show milliseconds while values are seconds, e.g. 300 ms maps to 0.3; the constructor
    /// starts from the first option the dictionary yields.
    /// </summary>
    public Dictionary<string, double> WindowSizeOptions { get; } = new()
        {
            { string.Format(Resources.High0Ms, 300), 0.3 },
            { string.Format(Resources.Medium0Ms, 150), 0.15 },
            { string.Format(Resources.Low0Ms, 50), 0.05 }
        };
    public RmsSpecificationsViewModel()
    {
        _selectedWindowSize = WindowSizeOptions.FirstOrDefault().Value;
    }

    public string Name => Resources.RMS;
    public StaticTransformType TransformType { get; }

    public double SelectedWindowSize
    {
        get => _selectedWindowSize;
        set
        {
            SetProperty(ref _selectedWindowSize, value);
        }
    }

    public void Apply(List<Guid> channels, TrialMultiStaticTransformProcessor staticProcessor)
    {
        // Only the window size is passed; no range or peak settings take part in RMS.
        staticProcessor.RunRmsAndApplyToTrial(channels, SelectedWindowSize);
    }
}
