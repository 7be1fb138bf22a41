/*
 * Overlay content for a loading state: a bindable message and an optional backdrop.
 * HideLoadingMessage asks the host to close the overlay through CloseRequested.
 */
using System;
using System.Windows.Media;
using IxdaVik.BaseClasses;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;

namespace Plotter.ViewModel.Overlay
{
    internal class LoadingOverlayViewModel : PropertyChangedBase, IOverlayContent
    {
        /// <summary>
        /// Opaque mid-grey backdrop. It is static, so one brush is shared by every instance.
        /// </summary>
        private static readonly Brush BACKGROUND_COLOR = new SolidColorBrush(Color.FromRgb(85, 85, 85));
        /// <summary>
        /// Alpha 0, so the overlay shows nothing behind the message.
        /// </summary>
        private static readonly Brush TRANSPARENT = new SolidColorBrush(Color.FromArgb(0,0,0,0));
        private string _loadingMessage;
        private bool _showBackground;

        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;

        /// <summary>
        /// Derived entirely from ShowBackground and has no field of its own, so it only refreshes
        /// when the ShowBackground setter announces it.
        /// </summary>
        public Brush BackgroundColor => ShowBackground ? BACKGROUND_COLOR : TRANSPARENT;
        public bool ShowBackground
        {
            get => _showBackground;
            set
            {
                // Notifies only on an actual change. Only BackgroundColor is announced, not
                // ShowBackground itself.
                if (_showBackground != value)
                {
                    _showBackground = value;
                    RaisePropertyChanged("BackgroundColor");
                }
            }
        }
        public string LoadingMessage { get => _loadingMessage; set => SetProperty(ref _loadingMessage, value); }

        public void HideLoadingMessage()
        {
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
        }

        public void Load()
        {
            
        }
    }
}
