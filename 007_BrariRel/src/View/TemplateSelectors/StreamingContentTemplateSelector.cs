/*
 * Selects a stream's template from the behavior object held by its StreamViewModel, not from the
 * item's own type. MVC, plotted and default behaviors map to three templates. Items that are not
 * StreamViewModels, and behaviors of any other type, get null.
 */
using BrariRel.ViewModel.Streaming;
using BrariRel.ViewModel.Streaming.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace BrariRel.View.TemplateSelectors
{
    public class StreamingContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UnplottedTemplate { get; set; }

        public DataTemplate PlottingTemplate { get; set; }

        public DataTemplate MVCTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template;
            if (item is not StreamViewModel vm)
            {
                return null;
            }

            // Cases test the behavior's runtime type in order, so a behavior deriving from more
            // than one listed class matches the first.
            switch (vm.StreamBehavior)
            {
                case MVCStreamBehavior _:
                    template = MVCTemplate;
                    break;
                case PlottedStreamBehavior _:
                    template = PlottingTemplate;
                    break;
                case DefaultStreamBehavior _:
                    template = UnplottedTemplate;
                    break;
                default:
                    template = null;
                    break;
            }

            return template;
       }
    }
}
