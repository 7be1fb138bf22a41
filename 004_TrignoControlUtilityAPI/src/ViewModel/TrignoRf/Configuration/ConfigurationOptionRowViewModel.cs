namespace TrignoControlUtility_API.ViewModel.TrignoRf.Configuration
{
    using System.Collections.Generic;
    using IxdaVik.BaseClasses;

    /// <summary>Represents a view-model for a row within the Configure panel.</summary>
    internal class ConfigurationOptionRowViewModel : PropertyChangedBase
    {
        /// <summary>Initializes a new instance of the <see cref="ConfigurationOptionRowViewModel"/> class.</summary>
        /// <param name="options">The column options in this row.</param>
        /// <param name="isCollapsible">a value indicating whether this row can collapse depending on how many columns are in the list.</param>
        public ConfigurationOptionRowViewModel(ICollection<ConfigurationOptionViewModel> options, bool isCollapsible)
        {
            // A collapsible row is hidden by the view when it holds a single option column.
            this.IsCollapsible = isCollapsible;
            this.Options = options;
        }

        // Gets a value indicating whether to hide this row if it only consists of one option column.
        public bool IsCollapsible { get; }

        // Gets a value indicating whether this row can be displayed.
        public bool IsVisible => this.Options.Count > 0;

        // Gets a collection of view-models, one for each column of the row/
        public ICollection<ConfigurationOptionViewModel> Options { get; }
    }
}
