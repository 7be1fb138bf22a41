/*
 * Builds a multi-Y-axis SciChart view whose modifier group combines this control's own X-axis drag
 * and vertical left-button zoom and pan with the modifiers supplied by the view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using Plotter.ViewModel.Plots;

namespace Plotter.View.Plots
{
    public partial class MultiYAxisPlot : UserControl
    {
        /// <summary>
        /// A field initializer, so each plot gets its own modifier instances.
        /// </summary>
        private readonly IReadOnlyList<IChartModifier> _baseChartModifiers = new List<IChartModifier>
        {
            new XAxisDragModifier(),
            new ZoomPanModifier
            {
                XyDirection = XyDirection.YDirection,
                ZoomExtentsY = false,
                ExecuteOn = ExecuteOn.MouseLeftButton
            },
        };

        public MultiYAxisPlot(MultiYAxisPlotViewModel viewModel)
        {
            // The DataContext is set before InitializeComponent so markup bindings find the view
            // model as they are created.
            DataContext = viewModel;
            InitializeComponent();

            var i = 0;
            // Base modifiers fill the first slots. For example, 2 base and 3 view-model modifiers
            // give indices 0–1 and 2–4.
            var allModifiers = new IChartModifier[_baseChartModifiers.Count + viewModel.ChartModifiers.Count];
            foreach (var modifier in _baseChartModifiers)
            {
                allModifiers[i++] = modifier;
            }
            foreach (var modifier in viewModel.ChartModifiers)
            {
                allModifiers[i++] = modifier;
            }

            _surface.ChartModifier = new ModifierGroup(allModifiers);

        }
    }
}
