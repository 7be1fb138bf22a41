/*
 * Hooks KeyDown on the TextBox when the behavior is attached, and on Enter forces the Text binding
 * to write to its source immediately instead of waiting for the binding's own update trigger.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Plot_and_Store.View.Behaviors
{
    // When the user presses *Enter*, pushes the TextBox text to its binding source
    internal class UpdateTextBindingOnEnter : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                BindingExpression bindingExpression = AssociatedObject.GetBindingExpression(TextBox.TextProperty);
                // A TextBox whose Text is not bound returns no expression, so Enter then does
                // nothing.
                bindingExpression?.UpdateSource();
            }
        }
    }
}
