using System.Threading.Tasks;

namespace Plot_and_Store.Service
{
    /// <summary>
    /// Represents a service that can have items edited on it
    /// </summary>
    /// <typeparam name="TDto">The dto that represents the editable items</typeparam>
    public interface IEditItemService<TDto>
    {
        /// <summary>
        /// Updates the given dto to represent the current state of the application.
        /// </summary>
        /// <param name="dto">The dto to update.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        Task UpdateAsync(TDto dto);
    }
}
