/*
 * Holds a set of big-number displays that can sit inside AllPlotCollectionsView or be popped out
 * into a separate BigNumberWindow. Popping out detaches this control from its host grid, moves it
 * into a new window and re-lays its children into a one- or two-column grid. Closing with
 * putBackInCollection rebuilds the single-row layout and hands the control back to the host.
 * Window size, position and maximised state are saved on close and reapplied on the next open, and
 * OpenWindowOnLoad lets the Loaded handler reopen the window when the view is shown again.
 */
using Plotter.View.BigNumber;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EldaDex.Plotter.Utility;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for BigNumberCollectionView.xaml
    /// </summary>
    public partial class BigNumberCollectionView : UserControl
    {
        /// <summary>
        /// Raised only when the window itself is closed, not when ClosePopoutWindow hides it.
        /// </summary>
        public event EventHandler<ToggleBigNumberWindowEventArgs>? WindowClosedEvent;

        private BigNumberWindow _window;
        public bool WindowOpen { get; private set; } = false;
        /// <summary>
        /// This is the host to return to. It is set by AllPlotCollectionsView when the collection
        /// is added, or found by walking up the visual tree. UserControl_Loaded dereferences it, so
        /// it must be set before this control loads.
        /// </summary>
        public AllPlotCollectionsView _allPlotCollectionsView;

        /* OpenWindowOnLoad is set when the user has manually popped out the 
           window, so the window will open again when changing views.

           _openedWindowOnLoad is set when the view is loaded to prevent
           multiple windows from opening with multiple switches in and
           out of the view. */
        public bool OpenWindowOnLoad { get; set; } = false;
        private bool _openedWindowOnLoad = false;
        /// <summary>
        /// These fields hold the saved window geometry, and -1 means nothing has been saved yet.
        /// </summary>
        private double _windowHeight;
        private double _windowWidth;
        private double _windowTop;
        private double _windowLeft;
        /// <summary>
        /// True when the window was maximised at its last save, and BigNumberWindow maximises
        /// itself on load when it is set.
        /// </summary>
        private bool _windowFullscreen;

        public BigNumberCollectionView()
        {
            InitializeComponent();
            _windowHeight = -1;
            _windowWidth = -1;
            _windowTop = -1;
            _windowLeft = -1;
        }

        public bool WindowActive => _window.IsVisible;
        public bool WindowFullscreen
        {
            get => _windowFullscreen;
            private set => _windowFullscreen = value;
        }

        /// <summary>
        /// Adds a star column sized by the item's MaxWidth, so items share the width in proportion
        /// to their maximum widths. The child's column equals its index in Children, which holds
        /// while the grid contains only these items.
        /// </summary>
        public void AddBigNumber(ExpandedMultiChannelBigNumberView bn)
        {
            var newColumn = new ColumnDefinition();
            newColumn.Width = new GridLength(bn.MaxWidth, GridUnitType.Star);
            collectionGrid.ColumnDefinitions.Add(newColumn);
            int addedIndex = collectionGrid.Children.Add(bn);
            collectionGrid.Children[addedIndex].SetValue(Grid.ColumnProperty, addedIndex);
        }

        public void ClearChildren()
        {
            collectionGrid.Children.Clear();
            collectionGrid.RowDefinitions.Clear();
            collectionGrid.ColumnDefinitions.Clear();
        }

        /// <summary>
        /// With the defaults, closing puts the control back in the host and clears
        /// OpenWindowOnLoad.
        /// </summary>
        public void TogglePopoutWindow(bool putBackInCollection = true, bool keepWindowStatus = true)
        {
            if (WindowOpen)
            {
                ClosePopoutWindow(putBackInCollection, keepWindowStatus);
            }
            else
            {
                OpenPopoutWindow();
            }
        }

        public void ShowView()
        {
            _window.Owner = Application.Current.MainWindow;
            _window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _window.Show();
        }

        public void OpenPopoutWindow()
        {
            bool reachedTop = false;
            DependencyObject child = this;
            // Searches only when no host is known, and stops at the first AllPlotCollectionsView
            // ancestor or at the tree's root.
            while (!reachedTop && _allPlotCollectionsView == null)
            {
                var parent = VisualTreeHelper.GetParent(child);
                if (parent == null)
                {
                    break;
                }
                else if (parent is AllPlotCollectionsView)
                {
                    _allPlotCollectionsView = (AllPlotCollectionsView)parent;
                    reachedTop = true;
                }
                else
                {
                    child = parent;
                }
            }

            if (_allPlotCollectionsView != null)
            {
                _allPlotCollectionsView.RemoveBigNumberCollection();
            }

            _window = new BigNumberWindow(this);
            // The new window's grid is emptied and this control is detached from its current grid
            // first, because an element can have only one parent.
            _window.Clear();
            ClearCollectionFromParent();
            _window.mainGrid.Children.Add(this);
            // The top-bar layout from AddBigNumber uses columns only, so zero row definitions
            // means the window layout has not been built yet.
            if (this.collectionGrid.RowDefinitions.Count == 0) CreateColumnsForBigNumberWindow();

            SetWindowPosition();
            WindowOpen = true;
            ShowView();
        }

        public void ResetViewFromWindowToTopBar()
        {
            // Children are copied out first because ClearChildren empties the collection. Every
            // child must be an ExpandedMultiChannelBigNumberView, or the copy into this typed
            // array fails.
            ExpandedMultiChannelBigNumberView[] arr = new ExpandedMultiChannelBigNumberView[collectionGrid.Children.Count];
            collectionGrid.Children.CopyTo(arr, 0);
            // Re-adding through AddBigNumber drops the window's rows and gives each item its own
            // column again, in the original order.
            ClearChildren();
            foreach (ExpandedMultiChannelBigNumberView bigNumberView in arr)
            {
                if (bigNumberView != null)
                {
                    AddBigNumber(bigNumberView);
                }
            }
        }

        public void ClosePopoutWindow(bool putBackInCollection, bool keepWindowStatus = true)
        {
            // Returning to the host clears the reopen flag. Closing without returning while the
            // window is open records that it should reopen on the next load, unless
            // keepWindowStatus is false.
            if (putBackInCollection && _allPlotCollectionsView != null)
            {
                OpenWindowOnLoad = false;
                ResetViewFromWindowToTopBar();
                _allPlotCollectionsView.Dispatcher.Invoke(() => _allPlotCollectionsView.AddBigNumberCollection(this));
            }
            else if (!putBackInCollection && WindowOpen && keepWindowStatus)
            {
                OpenWindowOnLoad = true;
            }
            if (_window != null)
            {
                // Geometry is read before the window is hidden. Hiding is not closing, so Closed
                // and WindowClosedEvent are not raised here.
                SaveWindowPosition();
                _window.Hide();
                WindowOpen = false;
            }
        }
        public void ClearCollectionFromParent()
        {
            // The parent must be a Grid or absent, and with no parent nothing is removed. The
            // removal runs on the parent's dispatcher.
            var parent = (Grid)Parent;
            parent?.Dispatcher.Invoke(() =>
            {
                parent?.Children.Remove(this);
            });
        }

        /// <summary>
        /// Two items are stacked in one column over two rows. More than two fill two columns row by
        /// row: five items go to row 0 columns 0 and 1, row 1 columns 0 and 1, and row 2 column 0,
        /// across three rows. With fewer than two items, only the single full-height row is set.
        /// </summary>
        private void CreateColumnsForBigNumberWindow()
        {
            var row = new RowDefinition();
            row.Height = new GridLength(1, GridUnitType.Star);
            collectionGrid.RowDefinitions.Clear();
            collectionGrid.RowDefinitions.Add(row);

            int childrenCount = collectionGrid.Children.Count;
            if (childrenCount == 2)
            {
                ColumnDefinition column = new ColumnDefinition();
                RowDefinition _row = new RowDefinition();
                column.Width = new GridLength(1, GridUnitType.Star);
                _row.Height = new GridLength(1, GridUnitType.Star);

                collectionGrid.ColumnDefinitions.Clear();
                collectionGrid.ColumnDefinitions.Add(column);
                collectionGrid.RowDefinitions.Add(_row);

                collectionGrid.Children[0].SetValue(Grid.ColumnProperty, 0);
                collectionGrid.Children[1].SetValue(Grid.ColumnProperty, 0);
                collectionGrid.Children[0].SetValue(Grid.RowProperty, 0);
                collectionGrid.Children[1].SetValue(Grid.RowProperty, 1);
            }
            else if (childrenCount > 2)
            {
                ColumnDefinition leftColumn = new ColumnDefinition();
                ColumnDefinition rightColumn = new ColumnDefinition();
                leftColumn.Width = new GridLength(1, GridUnitType.Star);
                rightColumn.Width = new GridLength(1, GridUnitType.Star);

                collectionGrid.ColumnDefinitions.Clear();
                collectionGrid.ColumnDefinitions.Add(leftColumn);
                collectionGrid.ColumnDefinitions.Add(rightColumn);

                for (int i = 0; i < childrenCount; i++)
                {
                    if (i % 2 == 0 && i != 0)
                    {
                        RowDefinition _row = new RowDefinition();
                        _row.Height = new GridLength(1, GridUnitType.Star);
                        collectionGrid.RowDefinitions.Add(_row);
                    }
                    collectionGrid.Children[i].SetValue(Grid.ColumnProperty, i % 2);
                    collectionGrid.Children[i].SetValue(Grid.RowProperty, i / 2);
                }
            }
        }

        /// <summary>
        /// Gives another collection view this view's saved geometry, so its window opens in the
        /// same place.
        /// </summary>
        public void CopyWindowPosition(BigNumberCollectionView copy)
        {
            copy.SaveWindowPosition(_windowWidth, _windowHeight, _windowTop, _windowLeft, _windowFullscreen);
        }

        /// <summary>
        /// Only size and position are set here, and the maximised state is applied by
        /// BigNumberWindow when it loads.
        /// </summary>
        private void SetWindowPosition(double width, double height, double top, double left, bool isFullscreen)
        {
            _window.Height = height;
            _window.Width = width;
            _window.Top = top;
            _window.Left = left;
        }

        private void SetWindowPosition()
        {
            // Applies saved geometry only when both sizes are positive and both coordinates are
            // non-negative, so the initial -1 values are never used. A saved left of -200 is also
            // not reapplied.
            if (_windowHeight > 0 && _windowWidth > 0 && _windowTop >= 0 && _windowLeft >= 0)
            {
                SetWindowPosition(_windowWidth, _windowHeight, _windowTop, _windowLeft, _windowFullscreen);
            }
        }

        private void SaveWindowPosition(double width, double height, double top, double left, bool isFullscreen)
        {
            _windowHeight = height;
            _windowWidth = width;
            _windowLeft = left;
            _windowTop = top;
            _windowFullscreen = isFullscreen;
        }

        private void SaveWindowPosition()
        {
            // Stores the rendered size and records whether the window is maximised.
            SaveWindowPosition(_window.ActualWidth, _window.ActualHeight, _window.Top, _window.Left, _window.WindowState == WindowState.Maximized);
        }

        public void OnBigNumberWindowClose(object sender, EventArgs e)
        {
            SaveWindowPosition();
            WindowOpen = false;
            WindowClosedEvent?.Invoke(sender, new ToggleBigNumberWindowEventArgs { PutBackInCollection = false });
        }

        /// <summary>
        /// Runs only while the host is visible. The flag alternates between loads: with
        /// OpenWindowOnLoad set and no window open, one Loaded opens the window and sets the flag,
        /// and the next such Loaded only clears it.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_allPlotCollectionsView.IsVisible)
            {
                if (OpenWindowOnLoad && !WindowOpen)
                {
                    if (_openedWindowOnLoad)
                    {
                        _openedWindowOnLoad = false;
                        return;
                    }
                    _openedWindowOnLoad = true;
                    TogglePopoutWindow();
                }
            }
        }
    }
}
