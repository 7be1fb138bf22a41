/*
 * Models a collapsible group of fields that a command toggles open or closed, plus a field model
 * that carries a title and a FieldType value.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IxdaVik.Commands;

namespace IxdaVik.BaseClasses;
public class GroupViewModel : PropertyChangedBase
{
    private bool isOpen;
    private ObservableCollection<GeneralFieldViewModel> _fields;
    private GeneralFieldViewModel _selectedField;
    private DelegateCommand _openOrCloseSetCommand;

    public GroupViewModel(string title, bool isOpen, ObservableCollection<GeneralFieldViewModel> fields)
    {
        Title = title;
        IsOpen = isOpen;
        Fields = fields;
        _openOrCloseSetCommand = new DelegateCommand(OpenOrCloseSet);
    }
    /// <summary>
    /// Sets only Title, so IsOpen stays false and Fields and OpenOrCloseSetCommand stay null.
    /// </summary>
    public GroupViewModel(string title)
    {
        Title = title;
    }
    public string Title { get; }

    public bool IsOpen
    {
        get => isOpen;
        set => SetProperty(ref isOpen, value);
    }
    public GeneralFieldViewModel SelectedField
    {
        get => _selectedField;
        set
        {
            SetProperty(ref _selectedField, value);
            // Raises a null-named notification on every assignment, even if the value was equal;
            // WPF treats a null name as all properties changed.
            RaisePropertyChanged();
        }
    }
    public ObservableCollection<GeneralFieldViewModel> Fields
    {
        get => _fields;
        set => SetProperty(ref _fields, value);
    }
    public ICommand OpenOrCloseSetCommand => _openOrCloseSetCommand;

    private void OpenOrCloseSet(object obj)
    {
        IsOpen = !IsOpen;
    }
}
public class GeneralFieldViewModel : PropertyChangedBase
{
    /// <summary>
    /// Value kinds a field can be tagged with; the constructor stores the chosen one in Icon.
    /// </summary>
    public enum FieldType
    {
        DateTime,
        String,
        Dropdown,
        Boolean
    }
    public GeneralFieldViewModel(string title, FieldType icon)
    {
        Title = title;
        Icon = icon;
    }
    public string Title { get; }
    public FieldType Icon { get; }
}
