/*
 * A channel view model whose data points the user can add and delete; the factory creates each
 * point with the channel's input unit. Construction wraps the model's existing points, or, if the
 * model has none, creates two blank points and adds them to the model too. The add and delete
 * commands change both lists, move the selection, and re-raise DataPoints and HasDataPointError.
 * The list rules these properties depend on are: at least two points, unique input values, and no
 * point errors. Errors or input edits on any point re-raise the same two names.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Evrelix.CalibrationModule.Properties;
using BrariRel.Model;
using BrariRel.ViewModel.Channels.Abstract;
using BrariRel.ViewModel.DataPoints;
using BrariRel.ViewModel.DataPoints.Abstract;
using IxdaVik.Commands;

namespace BrariRel.ViewModel.Channels;

internal class DataPointBasedChannelViewModel : BaseChannelViewModel
{
    private readonly DelegateCommand _addDataPointCommand;
    private readonly DelegateCommand _deleteDataPointCommand;
    private readonly IDataPointViewModelFactory _dataPointFactory;

    private DataPointViewModel? _selectedDataPoint;

    public DataPointBasedChannelViewModel(ChannelModel model,
        IDataPointViewModelFactory dataPointFactory) : base(model)
    {
        _addDataPointCommand = new DelegateCommand(OnAddDataPoint);
        _deleteDataPointCommand = new DelegateCommand(OnDeleteDataPoint);
        _dataPointFactory = dataPointFactory;

        // An empty model starts with two blank points, the minimum the validation accepts.
        var calibrationDataPoints = this.Model.DataPoints.Count != 0
            ? this.Model.DataPoints
            : new List<DataPointModel>
                {
                    new DataPointModel(),
                    new DataPointModel(),
                };

        // Must be read before the loop, because AddDataPoint grows Model.DataPoints. Only new
        // points are added to the model; existing ones already belong to it.
        var firstPoint = Model.DataPoints.Count == 0;
        foreach (var point in calibrationDataPoints)
        {
            AddDataPoint(point, firstPoint);
        }

        // RequestFocus fires here too, but no handler can be attached yet inside the constructor,
        // so nothing receives it.
        SelectedDataPoint = DataPoints.FirstOrDefault();
    }

    public DataPointViewModel? SelectedDataPoint
    {
        get => _selectedDataPoint;

        set
        {
            // Focus is requested only when the selection changes to a point, so clearing it in
            // RemoveFocus does not ask for focus again.
            if (SetProperty(ref _selectedDataPoint, value) && _selectedDataPoint != null)
            {
                InvokeRequestFocus();
            }
        }
    }

    public ICommand AddDataPointCommand => _addDataPointCommand;

    public ICommand DeleteDataPointCommand => _deleteDataPointCommand;

    public override void OnReceiveFocus()
    {
    }

    public override void RemoveFocus()
    {
        SelectedDataPoint = null;
    }

    protected override void SubscribeToEvents(DataPointViewModel viewModel)
    {
        viewModel.ErrorsChanged += OnDataPointErrorsChanged;
        viewModel.PropertyChanged += OnDataPointPropertyChanged;
    }

    protected override void UnsubscribeFromEvents(DataPointViewModel viewModel)
    {
        viewModel.ErrorsChanged -= OnDataPointErrorsChanged;
        viewModel.PropertyChanged -= OnDataPointPropertyChanged;
    }

    private void OnAddDataPoint(object? obj)
    {
        // The new point goes into both the list and the model and becomes the selection.
        SelectedDataPoint = AddDataPoint(new DataPointModel());

        // Notify HasDataPointError
        RaisePropertyChanged(nameof(DataPoints));
        RaisePropertyChanged(nameof(HasDataPointError));
    }

    private void OnDeleteDataPoint(object? obj)
    {
        // Does nothing when no point is selected; the command has no CanExecute guard.
        if (SelectedDataPoint == null)
        {
            return;
        }
        RemoveDataPoint(SelectedDataPoint);
        // If deleting empties the list, a fresh blank point is added and selected, so the list
        // never stays empty. For example, deleting one of two points leaves one, and
        // HasDataPointError is true until another point is added.
        SelectedDataPoint = DataPoints.Count == 0 ? AddDataPoint(new DataPointModel()) : DataPoints.First();

        // Notify HasDataPointError
        RaisePropertyChanged(nameof(DataPoints));
        RaisePropertyChanged(nameof(HasDataPointError));
    }

    private DataPointViewModel AddDataPoint(DataPointModel model, bool addToChannelModel = true)
    {
        // InputUnit is stored as text, so it is converted back to the enum for the factory.
        var vm = _dataPointFactory.CreateDataPointViewModel(model, _unitHelper.ToEnum(InputUnit));
        AddDataPoint(vm, addToChannelModel);
        return vm;
    }

    private void OnDataPointErrorsChanged(object? sender, DataErrorsChangedEventArgs e)
    {
        // Notify HasDataPointError
        RaisePropertyChanged(nameof(DataPoints));
        RaisePropertyChanged(nameof(HasDataPointError));
    }

    private void OnDataPointPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // A changed input value can break uniqueness, so validation is re-raised. The edited
            // point becomes the selection.
            case nameof(DataPointViewModel.InputValue):
                RaisePropertyChanged(nameof(DataPoints));
                RaisePropertyChanged(nameof(HasDataPointError));
                SelectedDataPoint = (DataPointViewModel?)sender;
                break;
            // Name and output edits do not touch the list rules, so they only select the edited
            // point.
            case nameof(DataPointViewModel.Name):
            case nameof(DataPointViewModel.OutputValue):
                SelectedDataPoint = (DataPointViewModel?)sender;
                break;
        }
    }

    /// <summary>
    /// Compares each point with every point, itself included. For inputs 1, 2, 2 each 2 is counted
    /// twice, so the result is false.
    /// </summary>
    private bool AreDataPointsUnique() =>
        DataPoints.All(point => DataPoints.Count(d => d.InputValue == point.InputValue) <= 1);

    public bool HasDataPointError =>
        DataPoints.Any(dp => dp.HasErrors || 
                             DataPoints.Count < 2 || 
                             !AreDataPointsUnique());

    protected override string ValidateProperty(string propertyName)
    {
        // Checks run in order and the first failing rule's message is returned. For example, one
        // point reports the count rule even if it also has errors. "" means valid.
        switch (propertyName)
        {
            case nameof(DataPoints):
                if (DataPoints.Count < 2)
                {
                    return Resources.MustHaveAtLeastTwoDataPoints;
                }
                else if (!AreDataPointsUnique())
                {
                    return Resources.DataPointInputValuesMustBeUnique;
                }
                else if (DataPoints.Any(point => point.HasErrors))
                {
                    return Resources.MustResolveDataPointErrors;
                }
                break;
        }
        return "";
    }
}
