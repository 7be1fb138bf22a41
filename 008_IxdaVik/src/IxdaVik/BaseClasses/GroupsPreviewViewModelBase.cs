/*
 * Holds a replaceable observable list of groups; Groups stays null until assigned and notifies
 * when it is replaced.
 */
using System.Collections.ObjectModel;

namespace IxdaVik.BaseClasses;

public class GroupsPreviewViewModelBase : PropertyChangedBase
{
    private ObservableCollection<GroupViewModel> _groups = null!;

    public GroupsPreviewViewModelBase()
    {
    }

    public ObservableCollection<GroupViewModel> Groups
    {
        get => _groups;
        set => SetProperty(ref _groups, value);
    }
}
