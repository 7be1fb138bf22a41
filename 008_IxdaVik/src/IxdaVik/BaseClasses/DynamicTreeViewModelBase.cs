/*
 * Models a tree of sets, each holding an observable list of reps. Every set has commands to append
 * a numbered rep and to toggle whether the set is open. The UI binds to Sets, and all state
 * changes raise PropertyChanged through the shared base.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using IxdaVik.Commands;

namespace IxdaVik.BaseClasses;

public class DynamicTreeViewModelBase : PropertyChangedBase
{
    /// <summary>
    /// Null until a caller assigns Sets; the constructor does not create it.
    /// </summary>
    private ObservableCollection<SetViewModel> _sets = null!;

    public DynamicTreeViewModelBase()
    {
    }

    public ObservableCollection<SetViewModel> Sets
    {
        get => _sets;
        set => SetProperty(ref _sets, value);
    }
}

public class SetViewModel : PropertyChangedBase
{
    private bool isComplete;
    private bool isOpen;
    private ObservableCollection<RepViewModel> reps;
    private RepViewModel _selectedRep;
    private DelegateCommand _addRepCommand;
    private DelegateCommand _openOrCloseSetCommand;
    public SetViewModel(string title, bool isComplete, bool isOpen, ObservableCollection<RepViewModel> reps)
    {
        Title=title;
        IsComplete=isComplete;
        IsOpen=isOpen;
        Reps = reps;
        _addRepCommand = new DelegateCommand(AddRep);
        _openOrCloseSetCommand = new DelegateCommand(OpenOrCloseSet);
    }
    public string Title { get; }
    public bool IsComplete 
    { 
        get => isComplete; 
        set => SetProperty(ref isComplete, value);
    }
    public bool IsOpen
    {
        get => isOpen;
        set => SetProperty(ref isOpen, value);
    }
    public RepViewModel SelectedRep 
    { 
        get => _selectedRep; 
        set 
        {
            // After SetProperty, raises a notification with a null name on every assignment, even
            // when the value is unchanged; WPF reads a null name as all properties changed.
            SetProperty(ref _selectedRep, value);
            RaisePropertyChanged();
        }
    }
    public ObservableCollection<RepViewModel> Reps
    {
        get => reps;
        set => SetProperty(ref reps, value);
    }
    public ICommand AddRepCommand => _addRepCommand;
    public ICommand OpenOrCloseSetCommand => _openOrCloseSetCommand;

    private void AddRep(object obj)
    {
        // Numbers from the current count: with 3 reps, the new one is titled Rep 4 and starts not
        // complete. Reps must be non-null here.
        var repNum = Reps.Count + 1;
        var title = "Rep " + repNum;
        Reps.Add(new RepViewModel(title, false));
    }
    private void OpenOrCloseSet(object obj)
    {
        IsOpen = !IsOpen;
    }
}
public class RepViewModel : PropertyChangedBase
{
    private bool isComplete;
    public RepViewModel(string title, bool isComplete)
    {
        Title = title;
        IsComplete=isComplete;
    }
    public string Title { get; }
    public bool IsComplete
    {
        get => isComplete;
        set => SetProperty(ref isComplete, value);
    }
}
