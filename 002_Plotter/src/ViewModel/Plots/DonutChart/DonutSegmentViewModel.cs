/*
 * Holds the bindable state of one pie or donut segment: value, label, fill, percentage and
 * selection. It also records the Guid of the channel the segment came from.
 */
using IxdaVik.BaseClasses;
using System;
using System.Windows.Media;
using SciChart.Charting.Visuals;

namespace Plotter.ViewModel.Plots.DonutChart;

public class DonutSegmentViewModel : PropertyChangedBase, IPieSegmentViewModel {
    private double _value;
    private string _name;
    private Brush _fill;
    private double _percentage;
    private bool _isSelected;
    public DonutSegmentViewModel(double value, string name, Brush fill) {
        Value = value;
        Name = name;
        Fill = fill;

    }
    public double Value { 
        get => _value; 
        set {
            // Negative values are clamped, so −3 is stored as 0. Unlike the other setters, this
            // one raises PropertyChanged even when the value is unchanged.
            if (value < 0) {
                value = 0;
            }
            _value = value;
            RaisePropertyChanged();
        }
    }
    public string Name { get => _name; set => SetProperty(ref _name, value); }
    public Brush Fill { get => _fill; set => SetProperty(ref _fill, value); }
    /// <summary>
    /// Nothing here derives Percentage from Value; it holds only what is assigned to it.
    /// </summary>
    public double Percentage { get => _percentage; set => SetProperty(ref _percentage, value); }
    public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
    public Guid ChannelGuid { get; set; }
}
