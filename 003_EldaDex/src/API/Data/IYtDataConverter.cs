/*
 * Turns an array of per-Guid bundle sizes and timestamps into an array of per-Guid x-y point
 * lists.
 */
using System.Collections.Generic;

namespace EldaDex.API.Data;

public interface IYtDataConverter
{
    Dictionary<Guid, List<(double x, double y)>>[] GetYTData(Dictionary<Guid, (ushort bundleSize, List<double> sensorTimestamps)>[] data, int firstDataFrameGlobalFrameIndex);
}
