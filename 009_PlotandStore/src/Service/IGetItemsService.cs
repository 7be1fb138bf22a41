using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plot_and_Store.Service
{
    /// <summary>
    /// Represents a service that can have its items retrieved.
    /// </summary>
    /// <typeparam name="TDto">The dto type that should be retrieved.</typeparam>
    public interface IGetItemsService<TDto>
    {
        /// <summary>
        /// Gets the current items from the service.
        /// </summary>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation. 
        /// The task result is the set of items from this service.</returns>
        Task<IEnumerable<TDto>> GetItemsAsync();
    }
}
