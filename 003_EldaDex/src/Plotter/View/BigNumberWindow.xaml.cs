/*
 * Shows a popped-out BigNumberCollectionView and reports its closing back to that view.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for BigNumberWindow.xaml
    /// </summary>
    public partial class BigNumberWindow : Window
    {
        private BigNumberCollectionView _collection;

        public BigNumberWindow(BigNumberCollectionView collection)
        {
            _collection = collection;
            InitializeComponent();
        }

        /// <summary>
        /// Lets the view save geometry and mark itself closed. The close button also ends here
        /// through Close().
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            _collection.OnBigNumberWindowClose(sender, e);
        }

        /// <summary>
        /// Reapplies the maximised state saved at the last close.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_collection.WindowFullscreen)
            {
                this.WindowState = WindowState.Maximized;
            }
        }
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Empties the grid so the collection view can become its content.
        /// </summary>
        public void Clear()
        {
            mainGrid.Children.Clear();
        }
    }
}
