using System.Linq;
using System.Threading.Tasks;

namespace Plot_and_Store.Service
{
    /// <summary>
    /// Represents a service that can have items deleted from it
    /// </summary>
    /// <typeparam name="TDto">The dto type that should be deleted.</typeparam>
    public interface IDeleteItemService<TDto>
    {
        /// <summary>
        /// Deletes the single item represented by the given dto from the service.
        /// </summary>
        /// <param name="dto">The dto representing the item that should be deleted.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        Task DeleteAsync(TDto dto);
    }
}
