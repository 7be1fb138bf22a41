/*
 * Declares native entry points in BoostMathLib.dll, called with the C calling convention. The
 * library is loaded on the first call to any of them. A missing DLL or entry point surfaces as an
 * exception at that call, not at startup.
 */
namespace FileUtility.File_Writers.Utility
{
    internal unsafe class BoostMath
    {
        [System.Runtime.InteropServices.DllImport("BoostMathLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int TestFunction(int i);

        /// <summary>
        /// The length arguments are passed separately from the arrays, so they must not exceed the
        /// arrays' real lengths. Double arrays are blittable and pinned during the call, so values
        /// the native side writes into them are visible to the caller afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BoostMathLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool static_pchip(double[] x_vals, double[] y_vals, int old_len, double[] return_x, double[] otuput_array, int new_len);

        /// <summary>
        /// The bool return uses default marshaling as a four-byte Win32 BOOL, so any non-zero
        /// native result reads as true.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BoostMathLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool pchip_spline(int index, double[] x_vals, double[] y_vals, int old_len);

        [System.Runtime.InteropServices.DllImport("BoostMathLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double pchip_interp(int index, double pt);

        [System.Runtime.InteropServices.DllImport("BoostMathLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double pchip_derv(int index, double pt);

        [System.Runtime.InteropServices.DllImport("BoostMathLib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool pchip_clear();

    }
}
