/*
 * An abstract base for plot view models that holds a plot's id, type, chart theme name and title,
 * with change notification. The theme is chosen once in the constructor from the application-wide
 * "Theme" resource. The title setter also drives PlotTitleVisibility.
 */
using IxdaVik.BaseClasses;
using Plotter.Enums;
using System;
using System.Windows;

namespace Plotter.ViewModel.Abstract
{
    public abstract class GenericPlot : PropertyChangedBase
    {
        public Guid PlotId { get; set; }
        public PlotType PlotType { get; set; }

        public GenericPlot(Guid plotId, PlotType type)
        {
            PlotId = plotId;
            PlotType = type;

            // Only the exact value "LightMode" selects the light theme; any other value, including
            // a missing resource entry, selects the dark theme.
            if ((string)Application.Current.Resources["Theme"] == "LightMode")
            {
                Theme = "CustomScichartLight";
            }
            else
            {
                Theme = "CustomScichartDark";
            }
        }

        private string _theme;

        public string Theme
        {
            set
            {
                SetProperty(ref _theme, value, nameof(Theme));
            }
            get => _theme;
        }

        private string _plotTitle;

        public string PlotTitle
        {
            set
            {
                SetProperty(ref _plotTitle, value, nameof(PlotTitle));
                // A null or empty title hides the title, while a whitespace-only title still
                // counts as visible.
                if (value != null && !value.Equals(string.Empty))
                {
                    PlotTitleVisibility = true;
                }
                else
                {
                    PlotTitleVisibility = false;
                }

            }
            get => _plotTitle;
        }
        private bool _plotTitleVisibility;
        public bool PlotTitleVisibility
        {
            set => SetProperty(ref _plotTitleVisibility, value, nameof(PlotTitleVisibility));
            get => _plotTitleVisibility;
        }
    }
}
