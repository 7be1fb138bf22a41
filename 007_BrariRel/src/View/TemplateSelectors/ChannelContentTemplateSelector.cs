/*
 * Chooses a channel's content template from the runtime type of its view model: MVC channels get
 * MVCTemplate and data-point-based channels get DataPointBasedTemplate. A null item is traced and
 * gets no template, and any other type throws.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using BrariRel.ViewModel.Channels;

namespace BrariRel.View.TemplateSelectors
{
    internal class ChannelContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DataPointBasedTemplate { get; set; }
        public DataTemplate MVCTemplate { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template;
            switch (item)
            {
                // Cases are tested in order, so a view model that derives from both listed types
                // would get MVCTemplate.
                case MVCChannelViewModel _:
                    template = MVCTemplate;
                    break;
                case DataPointBasedChannelViewModel _:
                    template = DataPointBasedTemplate;
                    break;
                case null:
                    template = HandleNullItem();
                    break;
                default:
                    throw new NotImplementedException($"Could not find template for item: {item}");
            }

            return template;
        }

        /// <summary>
        /// Writes to the trace listeners and returns null, so no template is applied.
        /// </summary>
        private static DataTemplate HandleNullItem()
        {
            Trace.WriteLine("ChannelContentTemplateSelector: Attempted to select template for null item");
            return null;
        }
    }
}
