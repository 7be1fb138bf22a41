/*
 * Represents one ring of a donut chart that may be layered. Layer 0 is the outermost ring, and
 * each higher index sits further in. The constructor turns the layer index and layer count into a
 * width multiplier and a hole fraction. The hole fraction is recomputed whenever LayerIndex or
 * TotalLayers changes. The segments are rebuilt either from a list of values for one channel or
 * from a per-channel dictionary.
 */
using Plotter.Enums;
using Plotter.ViewModel.Abstract;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Collections.ObjectModel;
using SciChart.Charting.Visuals;
using System.Linq;

namespace Plotter.ViewModel.Plots.DonutChart;

public class DonutChartPlotViewModel : GenericPlot {
    public ObservableCollection<IPieSegmentViewModel> DonutSegmentCollection { get; } = new ObservableCollection<IPieSegmentViewModel>();
    /// <summary>
    /// The fraction of the full radius that all layers together occupy once there is more than one
    /// layer.
    /// </summary>
    private const double DONUT_AVAILABLE_SPACE = 0.75;
    private const double SINGLE_LAYER_HOLE_RADIUS = 0.45;

    public DonutChartPlotViewModel(int layerIndex = 0, int totalLayers = 1) : base(Guid.NewGuid(), PlotType.DonutChart) {
        ShowTooltip = false;
        ShowInsideLabel = false; 
        ShowOutsideLabel = false;
        AllowClickSelection = false;
        LegendVisibility = false;

        _layerIndex = layerIndex;
        _totalLayers = totalLayers;
        // Shrinks each inner layer by an equal step; with 3 layers the multipliers are 1, 0.75 and
        // 0.5. totalLayers must be at least 1.
        WidthMultiplier = 1 - (_layerIndex * DONUT_AVAILABLE_SPACE / _totalLayers);

        CalculateHoleRadiusPercent();
    }

    #region Private Backers

    private bool _showTooltip;
    private bool _showInsideLabel;
    private bool _showOutsideLabel;
    private bool _allowClickSelection;
    private bool _legendVisibility;
    private double _holeRadiusPercent;
    private double _widthMultiplier;
    private int _layerIndex;
    private int _totalLayers;
    private string _name;
    private Brush _fill;

    #endregion

    #region Public Properties

    public bool ShowTooltip { get => _showTooltip; set => SetProperty(ref _showTooltip, value); }
    public bool ShowInsideLabel { get => _showInsideLabel; set => SetProperty(ref _showInsideLabel, value); }
    public bool ShowOutsideLabel { get => _showOutsideLabel; set => SetProperty(ref _showOutsideLabel, value); }
    public bool AllowClickSelection { get => _allowClickSelection; set => SetProperty(ref _allowClickSelection, value); }
    public double HoleRadiusPercent { get => _holeRadiusPercent; set => SetProperty(ref _holeRadiusPercent, value); }
    public double WidthMultiplier { get => _widthMultiplier; set => SetProperty(ref _widthMultiplier, value); }
    public int LayerIndex { 
        get => _layerIndex; 
        set {
            // Recalculates only when SetProperty reports an actual change.
            if (SetProperty(ref _layerIndex, value)) {
                CalculateHoleRadiusPercent();
            }
        }
    }
    public int TotalLayers { 
        get => _totalLayers; 
        set {
            // Like LayerIndex, this recalculates only the hole fraction on a real change.
            if (SetProperty(ref _totalLayers, value)) {
                CalculateHoleRadiusPercent();
            }
        } 
    }

    public bool LegendVisibility { get => _legendVisibility; set => SetProperty(ref _legendVisibility, value); }

    public string Name { get => _name; set => SetProperty(ref _name, value); }
    public Brush Fill { get => _fill; set => SetProperty(ref _fill, value); }
    #endregion
    private void CalculateHoleRadiusPercent() {
        // Produces the percentage of the donut chart's radius to display the inner hole for the selected layer
        // HoleRadiusPercent is percentage of the radius of the chart that will be the hole as a ratio between 0 and 1
        int layerCount = _totalLayers;
        // A lone donut uses a fixed hole of 0.45 of its radius.
        if (layerCount == 1) {
            HoleRadiusPercent = SINGLE_LAYER_HOLE_RADIUS;
            return;
        }

        // Traced for 3 layers: the gap is 0.75/9 ≈ 0.083, and each ring's thickness is (0.75 −
        // 2·0.083)/3 ≈ 0.194 of the full radius.
        double gap = DONUT_AVAILABLE_SPACE / (layerCount * 3);

        double radius = (DONUT_AVAILABLE_SPACE - (gap * (layerCount - 1))) / layerCount;

        // This is the outer radius of this layer as a fraction of the full chart; for layer 1 of
        // 3, it is 1 − 1·(0.194 + 0.083) ≈ 0.722.
        double remainingBorder = 1.0 - (_layerIndex * (radius + gap));

        // The hole is expressed relative to this layer's own outer radius. Layer 1 of 3 gives
        // (0.722 − 0.194)/0.722 ≈ 0.731; layers 0 and 2 give about 0.806 and 0.563.
        HoleRadiusPercent = (remainingBorder - radius) / remainingBorder;
    }

    /// <summary>
    /// Builds one unnamed segment per value, all tagged with the same channel. Colors are matched
    /// to values by position, so colors needs at least data.Count entries, or ElementAt throws.
    /// </summary>
    public void SetSegments(Guid channelId, List<double> data, IEnumerable<Color> colors) {
        DonutSegmentCollection.Clear();
        for (int i = 0; i < data.Count; i++) {
            DonutSegmentCollection.Add(new DonutSegmentViewModel(data[i], null, new SolidColorBrush(colors.ElementAt(i))) {
                ChannelGuid = channelId
            });

        }
    }
    
    /// <summary>
    /// Builds one named segment per channel, in the dictionary's enumeration order. colors must be
    /// non-empty whenever data is non-empty, because the modulo would otherwise divide by zero.
    /// </summary>
    public void SetSegments(Dictionary<Guid, double> data, IEnumerable<Color> colors, Dictionary<Guid, string> names) {
        DonutSegmentCollection.Clear();

        int i = 0;
        foreach (var (guid, quantity) in data) {
            // Using a default value of "Default Value" for display instead of null when no name is known
            string name = names.GetValueOrDefault(guid, defaultValue: "Default Value");
            
            // If there are more sensors than colors, the colors are repeated to avoid running out of colors
            Color segmentColor = colors.ElementAt(i % colors.Count());
            DonutSegmentCollection.Add(new DonutSegmentViewModel(quantity, name, new SolidColorBrush(segmentColor)) {
                ChannelGuid = guid
            });
            i++;
        }
    }
}
