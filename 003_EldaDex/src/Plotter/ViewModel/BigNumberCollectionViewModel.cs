/*
 * Holds the big-number view models shown in one BigNumberCollectionView and drives that view's
 * popout window. Open and close requests go out as events to the owner first. The view is then
 * told to toggle, using close arguments the handlers may have set. IsOpen tracks whether the
 * collection is shown at all, separately from IsPopOutOpen, which tracks the popout window.
 */
using EldaDex.Plotter.Utility;
using EldaDex.Plotter.View;
using EldaDex.Plotter.ViewModel.Abstract;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plotter.ViewModel.CrossSectional.BigNumber;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace EldaDex.Plotter.ViewModel
{
    /// <summary>
    /// This class is responsible for storing a collection of MultiChannelBigNumberViewModel for a crossectional data window 
    /// </summary>
    class BigNumberCollectionViewModel : CollectionViewModel
    {
        private readonly DelegateCommand _popoutWindowCommand;

        private string _buttonImagePrefix = "/Evrelix.Masterbridge;component/Images/Icons/";

        /// <summary>
        /// Public so a replacement collection can take over these view models; SetPlots swaps in
        /// the caller's own list object.
        /// </summary>
        public List<MultiChannelBigNumberViewModel> _numberViewModels;

        public BigNumberCollectionView View;

        private string _buttonImageSource;
        private bool _isPopOutOpen;


        public event EventHandler<EventArgs> OpenWindowEvent;
        public event EventHandler<ToggleBigNumberWindowEventArgs> CloseWindowEvent;

        /// <summary>
        /// A new collection starts shown (IsOpen true), with its popout closed and the PopIn icon.
        /// </summary>
        public BigNumberCollectionViewModel()
        {
            _popoutWindowCommand = new DelegateCommand(TogglePopoutWindowCommand);

            View = new BigNumberCollectionView()
            {
                DataContext = this
            };

            View.WindowClosedEvent += View_WindowClosedEvent ;

            _numberViewModels = new List<MultiChannelBigNumberViewModel>();
            IsOpen = true;
            IsPopOutOpen = false;
            PopoutButtonImageSource = _buttonImagePrefix + "PopIn.png";
        }

        /// <summary>
        /// Closing the window from the view also marks the collection hidden, and the owner learns
        /// of it through CloseWindowEvent.
        /// </summary>
        private void View_WindowClosedEvent(object sender, ToggleBigNumberWindowEventArgs e)
        {
            IsOpen = false;
            CloseWindowEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Plain auto-property, so changes raise no PropertyChanged, unlike IsPopOutOpen.
        /// </summary>
        public bool IsOpen { get; set; }
        public bool IsPopOutOpen
        {
            get => _isPopOutOpen;
            set
            {
                SetProperty(ref _isPopOutOpen, value);
            }
        }
        public bool IsWindowOpen
        {
            get => View.WindowOpen;
        }

        public string PopoutButtonImageSource
        {
            get => _buttonImageSource;
            set
            {
                _buttonImageSource = value;
                SetProperty(ref _buttonImageSource, value);
                RaisePropertyChanged("PopoutButtonImageSource");
            }
        }

        /// <summary>
        /// The setter runs on the view's thread and waits; the getter reads the view directly.
        /// </summary>
        public bool OpenWindowOnLoad
        {
            get => View.OpenWindowOnLoad;
            set 
            { 
                View.Dispatcher.Invoke(() => View.OpenWindowOnLoad = value);
            }
        }

        public ICommand PopoutWindowCommand { get => _popoutWindowCommand; }

        /// <summary>
        /// Each number view is first taken off its previous parent and then added to this view,
        /// since an element can have only one parent in the tree. Invoke waits for each step, so i
        /// still holds the current index when the lambda runs.
        /// </summary>
        public void SetPlots(List<MultiChannelBigNumberViewModel> plots)
        {
            ClearPlots();
            _numberViewModels = plots;

            for (int i = 0; i < plots.Count; i++)
            {
                plots[i].View.Dispatcher.Invoke(() => plots[i].View.ClearPlotFromParent());
                View.Dispatcher.Invoke(() => View.AddBigNumber(plots[i].View));
            }
        }

        public void ClearPlots()
        {
            View.Dispatcher.Invoke(() => View.ClearChildren());
            _numberViewModels.Clear();
        }

        public void DeactivatePlots()
        {
            foreach (var model in _numberViewModels)
            {
                model.IsActive = false;
            }
        }

        public void ReactivatePlots()
        {
            foreach (var model in _numberViewModels)
            {
                model.IsActive = true;
            }
        }

        public void TogglePopoutWindowCommand(object commandParameter)
        {
            TogglePopoutWindow();
        }

        /// <summary>
        /// CloseWindowEvent handlers get args before the view toggles, so values they set in
        /// PutBackInCollection and KeepWindowStatus reach View.TogglePopoutWindow. On opening, args
        /// keep their defaults. The icon shows PopOut while the window is open and PopIn once it is
        /// closed.
        /// </summary>
        public void TogglePopoutWindow()
        {
            var args = new ToggleBigNumberWindowEventArgs();

            if (View.WindowOpen)
            {
                CloseWindowEvent?.Invoke(this, args);
                PopoutButtonImageSource = _buttonImagePrefix + "PopIn.png";
                IsPopOutOpen = false;
            }
            else
            {
                OpenWindowEvent?.Invoke(this, new EventArgs());
                PopoutButtonImageSource = _buttonImagePrefix + "PopOut.png";
                IsPopOutOpen = true;
            }

            View.Dispatcher.Invoke(
                () => View.TogglePopoutWindow(args.PutBackInCollection, args.KeepWindowStatus)
            );
        }

        /// <summary>
        /// Notifies owners first, then closes through ClosePopoutWindowQuiet, which raises nothing.
        /// </summary>
        public void ClosePopoutWindow()
        {
            CloseWindowEvent?.Invoke(this, new ToggleBigNumberWindowEventArgs());
            ClosePopoutWindowQuiet();
        }

        public void ClosePopoutWindowQuiet()
        {
            View.Dispatcher.Invoke(
                () => View.ClosePopoutWindow(false, true)
            );
        }

        /// <summary>
        /// Returns whether the window is active after the toggle.
        /// </summary>
        public bool ToggleWindowWhilePlotIsFullScreen()
        {
            if (View.WindowActive)
                ClosePopoutWindowQuiet();
            else
                View.Dispatcher.Invoke(() => View.OpenPopoutWindow());

            return View.WindowActive;
        }

        /// <summary>
        /// Subscribes the handlers this instance holds right now to the copy's events; handlers
        /// added here later are not carried over. The view is then asked to copy its window
        /// position to the copy's view.
        /// </summary>
        public void CopyContentsTo(BigNumberCollectionViewModel copy)
        {
            copy.CloseWindowEvent += CloseWindowEvent;
            copy.OpenWindowEvent += OpenWindowEvent;

            View.Dispatcher.Invoke(() => View.CopyWindowPosition(copy.View));
        }
    }
}
