using System.Linq;

namespace Plot_and_Store.Service.Tags
{
    /// <summary>
    /// Defines methods and properties to apply and remove tags from included trials.
    /// </summary>
    public interface ITagService
    {
        /// <summary>
        /// Applies the given tag to all trials that are included in plotting and averaging, and are not selected in
        /// the current selection manager.
        /// </summary>
        /// <param name="tag">The tag to apply to the included, unselected trials.</param>
        void ApplyTag(Model.Tags.TagDto tag);

        /// <summary>
        /// Removes the given tag from all included trials that are not currently selected in the current
        /// selection manager.
        /// </summary>
        /// <param name="tag">The tag to remove from the included, unselected trials.</param>
        void RemoveTag(Model.Tags.TagDto tag);
    }
}
