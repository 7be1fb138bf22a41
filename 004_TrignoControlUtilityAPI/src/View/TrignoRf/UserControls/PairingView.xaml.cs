/*
 * Code-behind for a WPF user control that rejects typed input containing any non-numeric character
 * in the text inputs wired to its preview handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TrignoControlUtility_API.View.TrignoRf.UserControls
{
    /// <summary>
    /// Interaction logic for PairingView.xaml
    /// </summary>
    public partial class PairingView : UserControl
    {
        public PairingView()
        {
            InitializeComponent();
        }

        private void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled cancels the input before the text box sees it, so a composition such
            // as "4a" is dropped whole; empty text passes.
            e.Handled = !AreAllValidNumericChars(e.Text);
        }

        private bool AreAllValidNumericChars(string str)
        {
            foreach (char c in str)
            {
                if (!Char.IsNumber(c)) return false;

            }

            return true;
        }
    }
}
