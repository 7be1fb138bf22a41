/*
 * Tab base that takes its display name from the Collection resource string.
 */
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.MainViewTab.Abstract
{
    public class CollectionTabViewModelBase : MainViewTabViewModel
    {
        public CollectionTabViewModelBase()
            : base(Resources.Collection)
        { }
    }
}
