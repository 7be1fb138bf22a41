using EldaDex.Events.DataReady;
using EldaDex.FileManagement.WritingContexts;

namespace EldaDex.FileManagement.Shpf;

/// <summary>
/// Writes the sample data of a collection to a .shpf file as it arrives.
/// </summary>
internal interface IShpfFileWritingContext : IFileWritingContext, IHandleBridgeCollectionDataReady
{
}
