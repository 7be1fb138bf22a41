using EldaDex.Models;

namespace Plot_and_Store.ViewModel.Settings.Fields
{
    /// <summary>
    /// A settings menu field that is displayed with a header and content
    /// </summary>
    public interface IFieldViewModel
    {
        /// <summary>
        /// The name of the field
        /// </summary>
        string Name { get; }

    }
}
