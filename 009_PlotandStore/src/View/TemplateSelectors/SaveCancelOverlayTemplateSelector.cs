/*
 * Chooses the DataTemplate for content shown inside a save/cancel overlay by matching the view
 * model's type, and the first matching arm wins. A null item gets no template. Any other unlisted
 * type throws NotImplementedException naming that type, so a new save/cancel view model needs a
 * new arm and template property here.
 */
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Export;
using System;
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel.TrialSelection;
using Plot_and_Store.ViewModel.Tags;
using Plot_and_Store.ViewModel.Import;
using Plot_and_Store.ViewModel.TrialMetaData;
using Plot_and_Store.ViewModel.Settings.Repository;

namespace Plot_and_Store.View.TemplateSelectors
{
    internal class SaveCancelOverlayTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ImportTrialTemplate { get; set; }
        public DataTemplate CreateEditRepoTemplate { get; set; }
        public DataTemplate CreateTagTemplate { get; set; }
        public DataTemplate EditTrialTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // CreateEditRepoOverlayViewModelBase is matched as a base type, so every view model
            // deriving from it shares one template.
            return item switch
            {
                null => null,
                ImportTrialOverlayViewModel _ => ImportTrialTemplate,
                CreateEditRepoOverlayViewModelBase _ => CreateEditRepoTemplate,
                CreateTagViewModel _ => CreateTagTemplate,
                EditTrialViewModel _ => EditTrialTemplate,
                _ => throw new NotImplementedException($"Could not find template for {item.GetType()}")
            };
        }
    }
}
