using Evrelix.FileManager.FileManagement.Model;
using SolmeLix.Utils;

namespace Plot_and_Store.Model.TrialSelection;

/// <summary>
///     Represents a single channel of EMG or accessory data from
///     an opened legacy trial
/// </summary>
public class ChannelDto
{
    /// <summary>
    /// Only the name is copied from the legacy channel; nothing else from it is kept.
    /// </summary>
    public ChannelDto(Channel chan)
    {
        Name = chan.Name;
    }

    public string Name { get; }
}
