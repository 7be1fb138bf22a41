/*
 * Pairs a template type with its tooltip for a selection list, taking the display name from one
 * converter instance shared by every option.
 */
using Plot_and_Store.ViewModel.Analytics;
using System.Windows;

namespace Plot_and_Store.ViewModel.Analytics
{
    public class TemplateOption
    {
        private static PageViewModel.TemplateTypeEnumConverter _converter = new PageViewModel.TemplateTypeEnumConverter();

        public TemplateType Type { get; }

        public string Tooltip { get; }

        public string DisplayName => _converter.ToString(Type);

        public TemplateOption(TemplateType type, string tooltip)
        {
            Type = type;
            Tooltip = tooltip;
        }
    }
}
