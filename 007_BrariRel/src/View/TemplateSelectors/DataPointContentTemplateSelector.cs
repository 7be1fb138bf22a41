/*
 * Maps a data point view model to the collected or the manually entered template by its runtime
 * type. Null and unknown types both return null instead of throwing.
 */
using System.Windows;
using System.Windows.Controls;
using BrariRel.ViewModel.DataPoints;

namespace BrariRel.View.TemplateSelectors
{
    internal class DataPointContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CollectedTemplate { get; set; }

        public DataTemplate ManuallyEnteredTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            switch (item)
            {
                case CollectedDataPointViewModel _:
                    return CollectedTemplate;
                case ManuallyEnteredDataPointViewModel _:
                    return ManuallyEnteredTemplate;
                default: return null;
            }
        }
    }
}
