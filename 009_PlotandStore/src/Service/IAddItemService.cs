using System;
using System.Threading.Tasks;

namespace Plot_and_Store.Service
{
    /// <summary>
    /// Represents a service than can have items added to it
    /// </summary>
    /// <typeparam name="TDto">The dto that represents the items</typeparam>
    public interface IAddItemService<TDto>
    {
        /// <summary>
        /// Adds the given item into the application and .XioML file
        /// </summary>
        /// <param name="dto">The dto to add.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation
        ///          The task result is the dto added, with the <see cref="Guid"/> field populated.</returns>
        Task<TDto> AddAsync(TDto dto);
    }
}
