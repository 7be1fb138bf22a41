using System.Linq;

namespace Plot_and_Store.Utility.Filters
{
    /// <summary>
    /// This is a generic interface for filtering report rules,
    /// in order to provide subsets of data for a report or graph
    /// </summary>
    /// <typeparam name="T">The data type to be filtered</typeparam>
    public interface IFilterRule<T>
    {
        /// <summary>
        /// A function for clearing the cache of a filter as required
        /// </summary>
        void ClearFilter();

        /// <summary>
        /// Applies the filter to the given query
        /// </summary>
        /// <param name="query">The query to apply the filter to</param>
        /// <returns>The filtered query</returns>
        public IQueryable<T> ApplyFilter(IQueryable<T> query);
    }
}
