/*
 * Read-only summary of a stored component for the trial list, holding a name and the channels to
 * show.
 */
using System.Collections.Generic;
using System.Linq;
using Evrelix.FileManager.FileManagement.Model;
using FileReader.Shpf.Enums;
using Plot_and_Store.Utility.Comparers;

namespace Plot_and_Store.Model.TrialSelection;

public class ComponentDto
{
    private static readonly NumericStringComparer _numericStringComparer = new() { NumbersBeforeLetters = true };

    public ComponentDto(Component comp)
    {
        Name = comp.Name;
        // Keeps channels that are both displayed and logged. Channels from main.shpf come first,
        // since true sorts ahead in descending order, followed by sorting on type and then
        // internal name.
        Channels = comp.Channels
            .Where(c => c.DisplayChannel)
            .Where(c => c.LogThisChannel)
            .OrderByDescending(c => c.ShpfFile.FileName == "main.shpf")
            .ThenBy(c => c.ChannelType)
            .ThenBy(c => c.InternalName, _numericStringComparer)
            .Select(c => new ChannelDto(c)).ToArray();
    }

    public string Name { get; }
    public IEnumerable<ChannelDto> Channels { get; }
}
