/*
 * Attaches to a DevExpress SpinEdit and makes it editable on double click by enabling focus and
 * editing, focusing it, selecting its text and showing an I-beam cursor. Losing focus makes it
 * read-only and unfocusable again with a vertical resize cursor. It also notifies an
 * EditableAxisIndicatorViewModel found in the DataContext.
 */
using DevExpress.Xpf.Editors;
using Microsoft.Xaml.Behaviors;
using Plotter.ViewModel.Annotations;
using System.Windows;
using System.Windows.Input;

namespace Plotter.View.Behaviors
{
    /// <summary>
    /// Attached behavior to switch behavior of a TextBox from regular TextBox to editable TextBox on double click. 
    /// </summary>
    public class EditableLabelDoubleClickBehavior : Behavior<SpinEdit>
    {
        /// <summary>
        /// Guards the double-click handler: any LostFocus raised while that handler runs is
        /// ignored, so the editor is not locked again mid-switch.
        /// </summary>
        bool _doubleClicking = false;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.MouseDoubleClick += TextBoxMouseDoubleClick;
            AssociatedObject.LostFocus += TextBoxLostFocus;
        }

        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (_doubleClicking) return;

            var tb = (SpinEdit)sender;
            tb.IsReadOnly = true;
            tb.Focusable = false;
            tb.Cursor = Cursors.SizeNS;
            // The callback receives the behavior as sender, not the SpinEdit, and runs only when a
            // handler is attached.
            if (tb.DataContext is EditableAxisIndicatorViewModel)
            {
                (tb.DataContext as EditableAxisIndicatorViewModel).TextBoxLostFocusEvent?.Invoke(this, new System.EventArgs());
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseDoubleClick -= TextBoxMouseDoubleClick;
            base.OnDetaching();
        }

        private void TextBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _doubleClicking = true;
            var tb = (SpinEdit)sender;
            tb.Focusable = true;
            tb.IsReadOnly = false;
            tb.Focus();
            tb.SelectAll();
            tb.Cursor = Cursors.IBeam;
            _doubleClicking = false;
        }
    }
}
