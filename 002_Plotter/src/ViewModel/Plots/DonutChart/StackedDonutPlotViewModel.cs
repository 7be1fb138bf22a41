/*
 * Builds a stack of concentric donut layers, one per channel key in the data dictionary, in
 * enumeration order; the first key becomes the outermost ring. Each layer gets one color, cycled
 * from the palette. That color is applied only to slices whose colorSequence flag is true, and the
 * other slices are transparent, so each ring shows only its flagged slices. The four axis markers
 * are derived once, from the first layer's total.
 */
using Plotter.Enums;
using Plotter.ViewModel.Abstract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace Plotter.ViewModel.Plots.DonutChart;

public class StackedDonutPlotViewModel : GenericPlot {
    private int _totalLayers;
    private bool _legendVisibility;
    public ObservableCollection<DonutChartPlotViewModel> DonutLayers { get; } = new ObservableCollection<DonutChartPlotViewModel>();
    public DonutAxisViewModel DonutAxisViewModel { get; } = new DonutAxisViewModel();

    public StackedDonutPlotViewModel() : base(Guid.NewGuid(), PlotType.DonutChart) {
        DonutLayers = new ObservableCollection<DonutChartPlotViewModel>();
        LegendVisibility = false;
    }

    public int TotalLayers { get => _totalLayers; set => SetProperty(ref _totalLayers, value); }
    public bool LegendVisibility { get => _legendVisibility; set => SetProperty(ref _legendVisibility, value); }

    public void SetLayers(Dictionary<Guid, List<double>> data, IEnumerable<Color> colors, Dictionary<Guid, List<bool>> colorSequence, Dictionary<Guid, string> names) {
        DonutLayers.Clear();
        int totalLayers = data.Count;
        TotalLayers = totalLayers;
        int i = 0;
        // TotalLayers is set before the loop because each layer's geometry depends on the final
        // count.
        foreach (Guid channelId in data.Keys) {
            List<double> layerData = data[channelId];
            var layerColor = colors.ElementAt(i % colors.Count());
            // colorSequence must contain every data key. Each flag maps to the layer color or to
            // transparent; for example, [true, false, true] gives color, transparent, color. The
            // flags pair with values by position in SetSegments, so there must be at least as many
            // flags as values.
            IEnumerable<Color> assignedColors = colorSequence[channelId].Select(hasColor => hasColor ? layerColor : Brushes.Transparent.Color);
            
            // Using a default value of "Default Value" for display instead of null when no name is known
            string layerName = names.GetValueOrDefault(channelId, defaultValue: "Default Value");

            // Passing the loop index as the layer index makes the first channel the outermost
            // ring.
            DonutChartPlotViewModel layer = new DonutChartPlotViewModel(i, TotalLayers) {
                Name = layerName,
                Fill = new SolidColorBrush(layerColor)
            };
            
            layer.SetSegments(channelId, layerData, assignedColors);

            // Assuming all layers are the same, the axis markers only need to be set up once
            if (i == 0) {
                // Segment values were already clamped to be non-negative when they were created. A
                // sum of 100 sets YMax = 0, XMax = 25, YMin = 50 and XMin = 75, which places
                // markers at the quarter points of the total.
                double sum = layer.DonutSegmentCollection.Sum(segment => segment.Value);
                DonutAxisViewModel.YMax = 0;
                DonutAxisViewModel.XMax = sum / 4;
                DonutAxisViewModel.YMin = (sum / 4) * 2;
                DonutAxisViewModel.XMin = (sum / 4) * 3;
            }
            DonutLayers.Add(layer);
            i++;
        }
    }
}
