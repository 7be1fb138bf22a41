using System.Windows;
using System.Windows.Controls;

namespace IxdaVik.Controls
{
    /// <summary>
    /// Control that removes any inherited 'IsEnabled' effects for its content.
    /// </summary>
    public class ResetIsEnabled : ContentControl
    {
        static ResetIsEnabled()
        {
            // Returning the value unchanged drops the parent's disabled state that WPF applies
            // through coercion. The content is disabled only when IsEnabled is set false on it
            // directly.
            IsEnabledProperty.OverrideMetadata(
                typeof(ResetIsEnabled),
                new UIPropertyMetadata(true,
                    /* PropertyChangedCallback */
                    (s, e) => { },
                    /* CoerceValueCallback */
                    (s, x) => x));
        }
    }
}
