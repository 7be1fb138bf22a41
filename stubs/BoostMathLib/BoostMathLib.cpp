// Stand-in for BoostMathLib.dll, the native PCHIP library that FileUtility's BoostMath class
// P/Invokes (Cdecl). Built on Boost.Math's pchip interpolator; build.sh compiles and installs it.
// Boost 1.74's pchip.hpp calls isnan unqualified: math.h puts it in the global namespace first.
#include <math.h>
#include <boost/math/interpolators/pchip.hpp>
#include <cmath>
#include <map>
#include <mutex>
#include <utility>
#include <vector>

using Pchip = boost::math::interpolators::pchip<std::vector<double>>;

static std::map<int, Pchip> splines;
static std::mutex splinesLock;

// Booleans are returned as 4-byte ints, the default marshalling of a C# bool return.
extern "C" {

// Interpolates y(x) at each of the new_len points of return_x into output_array.
int static_pchip(const double* x_vals, const double* y_vals, int old_len, const double* return_x, double* output_array, int new_len)
{
    try
    {
        Pchip spline(std::vector<double>(x_vals, x_vals + old_len), std::vector<double>(y_vals, y_vals + old_len));
        for (int i = 0; i < new_len; i++)
            output_array[i] = spline(return_x[i]);
        return 1;
    }
    catch (...)
    {
        return 0;
    }
}

// Builds a spline and keeps it under index (replacing any kept there) until pchip_clear.
int pchip_spline(int index, const double* x_vals, const double* y_vals, int old_len)
{
    try
    {
        Pchip spline(std::vector<double>(x_vals, x_vals + old_len), std::vector<double>(y_vals, y_vals + old_len));
        std::lock_guard<std::mutex> guard(splinesLock);
        splines.erase(index);
        splines.emplace(index, std::move(spline));
        return 1;
    }
    catch (...)
    {
        return 0;
    }
}

// NaN when no spline is kept under index.
double pchip_interp(int index, double pt)
{
    std::lock_guard<std::mutex> guard(splinesLock);
    auto found = splines.find(index);
    return found == splines.end() ? std::nan("") : found->second(pt);
}

int pchip_clear()
{
    std::lock_guard<std::mutex> guard(splinesLock);
    splines.clear();
    return 1;
}

}
