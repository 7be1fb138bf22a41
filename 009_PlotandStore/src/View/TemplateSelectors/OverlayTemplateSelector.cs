/*
 * Maps an overlay view model to the DataTemplate that renders it. SelectTemplate tests the item
 * against a fixed list of view model types and returns the matching template property, which XAML
 * assigns. Types not in that list fall through to a static list of extra template sources, which
 * other code fills through OverlayTemplateManager.AddTemplateSource. Because the list is static, a
 * registered source applies to every selector instance, and it must be added before an overlay of
 * its type is shown, otherwise selection throws. Any failure is logged and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxdaVik.MVVM.Overlay;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Utility.Logging;
using Plot_and_Store.ViewModel.Export;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Tags;
using Plot_and_Store.ViewModel.Overlay.Abstract;
using Plot_and_Store.ViewModel.TrialMetaData;
using Plot_and_Store.ViewModel.TrialSelection;
using Plot_and_Store.ViewModel.SignalTransform;
using Plot_and_Store.ViewModel.Settings;
using TrignoControlUtility_API.ViewModel;
using TrignoControlUtility_API.ViewModel.TrignoRf.Pairing;

namespace Plot_and_Store.View.TemplateSelectors
{
    internal class OverlayTemplateSelector : DataTemplateSelector
    {
        private readonly ILogger<OverlayTemplateSelector> _logger;
        /// <summary>
        /// Static and shared by all instances. Sources are searched in the order they were added,
        /// so the first source that claims an item wins.
        /// </summary>
        private static readonly List<ITemplateSource> _additionalTemplateSources = new List<ITemplateSource>();

        public OverlayTemplateSelector()
        {
            _logger = Logger.Factory.CreateLogger<OverlayTemplateSelector>();
        }

        public DataTemplate LoadingTemplate { get; set; }
        public DataTemplate ToastTemplate { get; set; }
        public DataTemplate DeleteItemTemplate { get; set; }
        public DataTemplate SettingsTemplate { get; set; }
        public DataTemplate AdvancedExportTemplate { get; set; }
        public DataTemplate PairingTemplate { get; set; }
        public DataTemplate TCUErrorMessageTemplate { get; set; }
        public DataTemplate ErrorMessageTemplate { get; set; }
        public DataTemplate SaveCancelTemplate { get; set; }
        public DataTemplate TagsCRUDTemplate { get; set; }
        public DataTemplate SignalTransformTemplate { get; set; }
        public DataTemplate ProgressBarTemplate { get; set; }
        public DataTemplate CustomPlotTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // Arms are tested from top to bottom and the first match wins, so an item that
                // matches both a class arm and an interface arm (such as
                // ISaveCancelOverlayContent) gets whichever is listed earlier. A null item yields
                // no template.
                return item switch
                {
                    null => null,
                    LoadingOverlayViewModel _ => LoadingTemplate,
                    ToastOverlayViewModel _ => ToastTemplate,
                    DeleteItemOverlayBase _ => DeleteItemTemplate,
                    SettingsViewModel _ => SettingsTemplate,
                    TCUPopupOverlayViewModel<PairingViewModel> _ => PairingTemplate,
                    TCUPopupOverlayViewModel<ErrorMessageViewModel> _ => TCUErrorMessageTemplate,
                    PopupMessageOverlayViewModel _ => ErrorMessageTemplate,
                    ISaveCancelOverlayContent _ => SaveCancelTemplate,
                    TagsCRUDViewModel _ => TagsCRUDTemplate,
                    SignalTransformViewModel _ => SignalTransformTemplate,
                    IxdaVik.MVVM.Overlay.ProgressBar.ProgressBarOverlayViewModel _ => ProgressBarTemplate,
                    ExportAdvancedViewModel _ => AdvancedExportTemplate,
                    _ => TryMatchAdditionalTemplates(item),
                };
            }
            catch (Exception e)
            {
                // Logs the offending item with the exception, so an unknown overlay type appears
                // in the log with its value. The bare throw keeps the original stack trace.
                _logger.LogError(e, "Could not select a template for {item}", item);
                throw;
            }
        }
        /// <summary>
        /// No duplicate check is made, and a source added later is only consulted if no earlier
        /// source claims the item.
        /// </summary>
        public static void AddTemplateSource(ITemplateSource templateSource)
        {
            _additionalTemplateSources.Add(templateSource);
        }

        /// <summary>
        /// Asks each registered source in turn and returns the template of the first source that
        /// claims the item.
        /// </summary>
        private static DataTemplate TryMatchAdditionalTemplates(object item)
        {
            foreach (var templateSource in _additionalTemplateSources)
            {
                if (templateSource.IsTemplateFor(item))
                {
                    return templateSource.GetTemplate(item);
                }
            }

            // No source claimed the item, so an unknown overlay type fails loudly rather than
            // rendering blank; SelectTemplate logs this and rethrows it.
            throw new NotImplementedException(
                $"Could not find template for {item.GetType()}");
        }
    }

    /// <summary>
    /// Instance wrapper that lets code holding an IOverlayTemplateManager register sources into the
    /// selector's static list, so every OverlayTemplateSelector sees them.
    /// </summary>
    public class OverlayTemplateManager : IOverlayTemplateManager
    {
        public void AddTemplateSource(ITemplateSource templateSource) => OverlayTemplateSelector.AddTemplateSource(templateSource);
    }
}
