/*
 * Maps a channel's Guid to its (type name, per-type index) identifier.
 */
using System;
using System.Collections.Generic;

namespace EldaDex.API.StreamContext.CalibrationStream;

public class CalibrationChannelMap
{
    public Dictionary<Guid, (string, int)> GuidChannelIdMap { get; } =
        new Dictionary<Guid, (string, int)>();
}
