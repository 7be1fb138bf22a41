/*
 * Defines a factory that creates the content view model for a stream.
 */
using IxdaVik.MVVM;

namespace Plot_and_Store.Utility.Factories
{
    public interface IStreamViewModelFactory
    {
        public IContent GetStreamViewModel();
    }
}
