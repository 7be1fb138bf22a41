/*
 * Wraps one reusable file dialog, filtered to .shpf files, and reports the path the user picked.
 */
using System.Windows.Forms;

namespace Plot_and_Store.ViewModel;

internal class LoadShpfViewModel
{
    private readonly OpenFileDialog _openFileDialog;

    public LoadShpfViewModel()
    {
        _openFileDialog = new OpenFileDialog
        {
            DefaultExt = ".shpf",
            Filter = "SHPF files (.shpf)|*.shpf"
        };
    }

    /// <summary>
    /// Returns true with the chosen path only on OK; on cancel or close it returns false and the
    /// path is null.
    /// </summary>
    public bool Open(out string filePath)
    {
        if (_openFileDialog.ShowDialog() == DialogResult.OK)
        {
            filePath = _openFileDialog.FileName;
            return true;
        }

        filePath = null;
        return false;
    }
}
