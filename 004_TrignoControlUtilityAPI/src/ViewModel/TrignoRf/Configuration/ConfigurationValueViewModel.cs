namespace TrignoControlUtility_API.ViewModel.TrignoRf.Configuration
{
    using System.ComponentModel;
    using IxdaVik.BaseClasses;
    using TrignoControlUtility_API.Model.TrignoRf;
    using TrignoControlUtility_API.Utility.TrignoRf;

    internal class ConfigurationValueViewModel : PropertyChangedBase
    {
        private readonly ConfigurationValueDisplayConverter _displayConverter;

        /// <summary>Initializes a new instance of the <see cref="ConfigurationValueViewModel"/> class.</summary>
        /// <param name="model">The model of this view-model.</param>
        public ConfigurationValueViewModel(ConfigurationValueModel model)
        {
            this.Model = model;
            this.Model.PropertyChanged += this.OnConfigurationValueModelPropertyChanged;
            this._displayConverter = new ConfigurationValueDisplayConverter();
        }

        // This is used directly by the view, on a specific control's IsEnabled property.
        public bool CanSelect => !this.Model.IsBlocked;

        // This is used directly by the view, on a specific control's IsEnabled property.
        public bool IsBlocked => this.Model.IsBlocked;

        // This is used by the view, on a specific option-value control's IsChecked property.
        public bool? IsSelected => this.Model.IsSelected;

        // This is used directly by the view, on a specific option-value control's Content property.
        public ConfigurationValueModel Model { get; }

        // This is used directly by the view, on a specific option-value control's ToolTip property.
        public string ToolTip
        {
            get
            {
                // The tooltip is only shown for values that had parenthesised text, but it reports
                // the already stripped Value, not the full display string.
                if (this.Value.Contains('(') && this.Value.Contains(')'))
                {
                    return this.Value;
                }

                return null;
            }
        }

        // This is used directly by the view, on a specific option-value control's Content property.
        public string Value
        {
            get
            {
                var val = this._displayConverter.GetDisplayString(this.Model);

                // Only the first "(" and first ")" are used; a ")" that comes before "(" would
                // make the length negative and throw.
                if (val.Contains('(') && val.Contains(')')) // Split RF-receiver-specific text from the option-value display text.
                {
                    var start = val.IndexOf('(');
                    var end = val.IndexOf(')');
                    return val.Remove(start, (end - start) + 1);
                }

                return val;
            }
        }

        private void OnConfigurationValueModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsBlocked":
                    this.RaisePropertyChanged(e.PropertyName);
                    // CanSelect is derived from IsBlocked, so both bindings must refresh together.
                    this.RaisePropertyChanged(nameof(this.CanSelect));
                    break;
                case "IsSelected":
                    this.RaisePropertyChanged(e.PropertyName);
                    break;
            }
        }
    }
}
