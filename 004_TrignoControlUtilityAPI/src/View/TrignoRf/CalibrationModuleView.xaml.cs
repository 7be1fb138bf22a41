/*
 * Code-behind for the calibration window, which handles its own minimize, maximize, restore and
 * close buttons. A close request is cancelled until the CalibrationModuleViewModel in the data
 * context confirms it asynchronously; the window then closes itself a second time. A Win32 message
 * hook limits the maximized size and position to the work area of the nearest monitor. It uses
 * structs that mirror the native layouts.
 */
using BrariRel.ViewModel;
using IxdaVik.Extensions;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Button = System.Windows.Controls.Button;

namespace TrignoControlUtility_API.View.TrignoRf
{
    public partial class CalibrationModuleView : Window
    {
        /// <summary>
        /// Set once the view model allows closing. It lets the second Close pass through
        /// Window_Closing and stays set afterwards.
        /// </summary>
        private bool _isCloseConfirmed = false;

        public CalibrationModuleView()
        {
            InitializeComponent();
            RefreshMaximizeRestoreButton();
        }

        private void Window_Closing(object? sender, CancelEventArgs e)
        {
            if (!_isCloseConfirmed)
            {
                if (DataContext is CalibrationModuleViewModel vm)
                {
                    // While the check runs, the first close is cancelled. If CanCloseViewAsync
                    // returns false, the window stays open. When the DataContext is not a
                    // CalibrationModuleViewModel, the close goes ahead unchecked.
                    e.Cancel = true;

                    async Task ConfirmSafeClosureThenCloseWindowAsync()
                    {
                        if (await vm.CanCloseViewAsync())
                        {
                            _isCloseConfirmed = true;
                            // The check runs on a thread-pool task, so Close is sent back to the
                            // window's dispatcher thread.
                            Dispatcher.Invoke(Close);
                        }
                    }
                    void HandleException(Exception ex)
                    {
                    }

                    Task.Run(ConfirmSafeClosureThenCloseWindowAsync).ExecuteSafeAsync(HandleException);
                }
            }
        }

        private void OnMinimizeButtonClick(object? sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void OnMaximizeRestoreButtonClick(object? sender, RoutedEventArgs e)
        {
            // Toggles the window state. Window_StateChanged also refreshes the buttons, so either
            // path leaves them matching the new state.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                RefreshMaximizeRestoreButton();
            }
            else
            {
                WindowState = WindowState.Maximized;
                RefreshMaximizeRestoreButton();
            }
        }

        private void OnCloseButtonClick(object? sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Shows exactly one of the two buttons: restore while maximized, and maximize in every
        /// other state, including minimized.
        /// </summary>
        private void RefreshMaximizeRestoreButton()
        {
            if (WindowState == WindowState.Maximized)
            {
                maximizeButton.Visibility = Visibility.Hidden;
                restoreButton.Visibility = Visibility.Visible;
            }
            else
            {
                maximizeButton.Visibility = Visibility.Visible;
                restoreButton.Visibility = Visibility.Hidden;
            }
        }

        private void Window_StateChanged(object? sender, EventArgs e)
        {
            RefreshMaximizeRestoreButton();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The hook needs the window's native handle, which exists only from
            // OnSourceInitialized onwards.
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this)!;
            source.AddHook(HookProc);
        }

        private const int WM_GETMINMAXINFO = 0x0024;
        private const uint MONITOR_DEFAULTTONEAREST = 0x00000002;

        /// <summary>
        /// Example: a 1920x1080 monitor with a 40-pixel taskbar at the bottom has work area
        /// 0,0,1920,1040, giving max position (0,0) and max size 1920x1040. With a 48-pixel taskbar
        /// on the left the work area is 48,0,1920,1080, giving position (48,0) and size 1872x1080.
        /// Returning zero without setting handled leaves the message to default processing.
        /// </summary>
        public static IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO))!;
                IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

                if (monitor != IntPtr.Zero)
                {
                    // cbSize must hold the struct's size before GetMonitorInfo fills it.
                    MONITORINFO monitorInfo = new()
                    {
                        cbSize = Marshal.SizeOf(typeof(MONITORINFO))
                    };

                    GetMonitorInfo(monitor, ref monitorInfo);
                    RECT rcWorkArea = monitorInfo.rcWork;
                    RECT rcMonitorArea = monitorInfo.rcMonitor;
                    mmi.ptMaxPosition.X = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                    mmi.ptMaxPosition.Y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                    mmi.ptMaxSize.X = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                    mmi.ptMaxSize.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
                }

                // Writes the changed values back into the native struct that lParam points to,
                // where the window reads them.
                Marshal.StructureToPtr(mmi, lParam, true);
            }

            return IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        static extern IntPtr MonitorFromWindow(IntPtr handle, uint flags);

        [DllImport("user32.dll")]
        static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);


        [Serializable]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        /// <summary>
        /// Field order follows the native MINMAXINFO layout, because the struct is marshaled
        /// directly to and from lParam.
        /// </summary>
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [Serializable]
        public struct POINT
        {
            public int X;
            public int Y;
            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// Sequential layout and this field order must match the native MONITORINFO for
        /// GetMonitorInfo to fill it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public uint dwFlags;
        }
    }
}
