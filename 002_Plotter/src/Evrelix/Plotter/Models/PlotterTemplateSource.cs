/*
 * Supplies one DataTemplate, fixed at construction, through ITemplateSource for items of type
 * TTemplateViewModel, whatever item is passed.
 */
using IxdaVik.MVVM.Overlay;
using System.Windows;
using Evrelix.Plotter.Events;

namespace Evrelix.Plotter.Models
{
    public class PlotterTemplateSource<TTemplateViewModel> : ITemplateSource
    {
        private DataTemplate _dataTemplate;
        public PlotterTemplateSource(DataTemplate dataTemplate)
        {
            _dataTemplate = dataTemplate;
        }

        public DataTemplate GetTemplate(object item)
        {
            return _dataTemplate;
        }

        public bool IsTemplateFor(object item)
        {
            // Derived or implementing types also match, while a null item never matches.
            return item is TTemplateViewModel;
        }
    }
}
