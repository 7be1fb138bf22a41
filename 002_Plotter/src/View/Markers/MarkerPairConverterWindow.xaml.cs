/*
 * Window with its own close and minimize handlers and a Win32 message hook. When Windows asks for
 * the window's maximize limits, the hook looks up the nearest monitor and limits the maximized
 * size and position to that monitor's work area, so a maximized window stays inside that area
 * rather than covering the whole monitor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Plotter.View.Markers;

/// <summary>
/// Interaction logic for MarkerPairConverterWindow.xaml
/// </summary>
public partial class MarkerPairConverterWindow : Window
{
    /// <summary>
    /// Creates an instance of <see cref="MarkerPairConverterWindow"/>
    /// </summary>
    public MarkerPairConverterWindow()
    {
        InitializeComponent();
    }

    private void OnCloseButtonClick(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
    {
        WindowState = WindowState.Minimized;
    }

    /// <summary>
    /// Four ints in Win32 order; sequential layout lets the marshaler copy it field by field.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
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
    /// Field order must match the native MINMAXINFO exactly, because PtrToStructure and
    /// StructureToPtr copy fields in declaration order.
    /// </summary>
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }

    public struct MONITORINFO
    {
        /// <summary>
        /// Must hold the struct's byte size before GetMonitorInfo is called.
        /// </summary>
        public int cbSize;
        public RECT rcMonitor;
        public RECT rcWork;
        public uint dwFlags;
    }

    private const int WM_GETMINMAXINFO = 0x0024;
    private const uint MONITOR_DEFAULTTONEAREST = 2;


    [DllImport("user32.dll")]
    private static extern IntPtr MonitorFromWindow(IntPtr handle, uint flags);
    [DllImport("user32.dll")]
    private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);
    /// <summary>
    /// The hook needs the window's HWND source, which first exists at this point.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
        base.OnSourceInitialized(e);
        (PresentationSource.FromVisual(this) as HwndSource)?.AddHook(HookProc);
    }

    public static IntPtr HookProc(
        IntPtr hwnd,
        int msg,
        IntPtr wParam,
        IntPtr lParam,
        ref bool handled)
    {
        if (msg == WM_GETMINMAXINFO) {   
            // lParam points to the native MINMAXINFO that Windows is asking about.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO))!;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != IntPtr.Zero) {
                MONITORINFO monitorInfo = default;
                monitorInfo.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
                GetMonitorInfo(monitor, ref monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The maximized position is relative to the monitor: a 40-pixel taskbar on the
                // left gives monitor Left 0, work Left 40, so X is 40.
                mmi.ptMaxPosition.X = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                mmi.ptMaxPosition.Y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                // Width and height come from the work area, for example 1920 minus 40 gives 1880.
                mmi.ptMaxSize.X = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                mmi.ptMaxSize.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
            }

            // Writing the changed struct back is what makes Windows use the new limits.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        // Leaves handled false, so WPF still processes the message after the hook.
        return IntPtr.Zero;
    }
}
