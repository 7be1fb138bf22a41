/*
 * UserControl exposing a bindable LegendItems sequence as a dependency property, with its visual
 * layout loaded from XAML on construction.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.View.Annotations
{
    public partial class StaticPlotLegend : UserControl
    {
        /// <summary>
        /// The default is a single empty List instance shared by every StaticPlotLegend that never
        /// sets LegendItems.
        /// </summary>
        public static readonly DependencyProperty LegendItemsProperty = DependencyProperty.Register("LegendItems", typeof(IEnumerable<object>), typeof(StaticPlotLegend), new PropertyMetadata(new List<object>()));

        public StaticPlotLegend()
        {
            InitializeComponent();
        }

        public IEnumerable<object> LegendItems
        {
            get
            {
                return (IEnumerable<object>)GetValue(LegendItemsProperty);
            }
            set
            {
                SetValue(LegendItemsProperty, value);
            }
        }
    }
}
