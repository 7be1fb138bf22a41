/*
 * Chooses the overlay template for a plot: either in-stream calibration progress or a data loading
 * progress bar. A null item gets no template, and any other type throws NotImplementedException
 * naming that type, so each new overlay view model needs a template property and a branch here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Evrelix.Plotter.ViewModel.Data;

namespace Plotter.View.TemplateSelectors;

/// <inheritdoc />
public class PlotOverlayTemplateSelector : DataTemplateSelector
{
    public DataTemplate InStreamCalibrationProgressTemplate { get; set; }
    public DataTemplate DataLoadingProgressBarTemplate { get; set; }

    /// <inheritdoc />
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        try
        {
            if (item == null)
            {
                return default;
            }

            if (item is ViewModel.Overlay.InStreamCalibrationOverlayViewModel) 
            {
                return InStreamCalibrationProgressTemplate;
            }

            if (item is DataLoadingProgressBarViewModel)
            {
                return DataLoadingProgressBarTemplate;
            }

            throw new NotImplementedException($"Could not find template for {item.GetType()}");
        }
        catch (Exception)
        {
            throw;
        }
    }
}
