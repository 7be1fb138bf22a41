/*
 * View model for a loading overlay. It exposes a message and a background brush for binding, and
 * asks to be closed by raising CloseRequested.
 */
using IxdaVik.BaseClasses;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using System;
using System.Windows.Media;

namespace EldaDex.Utility.Overlay
{
    class LoadingOverlayViewModel : PropertyChangedBase, IOverlayContent
    {
        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;

        private bool _showBackground = false;
        /// <summary>
        /// Derived from ShowBackground: an opaque gray (85, 85, 85) when the flag is set, and a
        /// fully transparent brush otherwise.
        /// </summary>
        public Brush BackgroundColor => (ShowBackground) ? BACKGROUND_COLOR : TRANSPARENT;
        private static readonly Brush BACKGROUND_COLOR = new SolidColorBrush(Color.FromRgb(85, 85, 85));
        private static readonly Brush TRANSPARENT = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// Gets and sets a value indicating whether to show the background of the overlay or not
        /// </summary>
        public bool ShowBackground
        {
            get => _showBackground;
            set
            {
                // Only a real change notifies. The notification names BackgroundColor, because
                // that is the value derived from this flag.
                if (_showBackground != value)
                {
                    _showBackground = value;
                    RaisePropertyChanged(nameof(BackgroundColor));
                }
            }
        }

        private string _loadingMessage;
        public string LoadingMessage
        {
            get => _loadingMessage;
            set => SetProperty(ref _loadingMessage, value);
        }

        public void HideLoadingMessage()
        {
            // Closing is only requested here, and nothing happens if no handler is subscribed.
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
        }

        public void Load()
        {
        }
    }
}
