/*
 * Base for channel view models: it wraps a ChannelModel and exposes its input unit and name as
 * text. It keeps an observable DataPoints list whose entries are mirrored into the model's own
 * point list. AddDataPoint and RemoveDataPoint call the subclass's SubscribeToEvents and
 * UnsubscribeFromEvents, so each listed point gets the hooks the subclass chooses. Setting
 * SelectedOutputUnit writes the unit to the model and pushes its text to every listed point.
 * SaveChanges forwards to each point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BrariRel.Model;
using BrariRel.Utility.EventArguments;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.DataPoints.Abstract;

namespace BrariRel.ViewModel.Channels.Abstract;

internal abstract class BaseChannelViewModel : IxdaVik.BaseClasses.ValidateUserInputBase, IChannelViewModel
{
    /// <summary>
    /// Static and protected, so subclasses share it to convert units between enum and text.
    /// </summary>
    protected static readonly UnitHelper _unitHelper = new UnitHelper();

    public event EventHandler? RequestFocus;
    public event EventHandler<ContentChangeRequestedEventArgs>? ContentChangeRequested;

    public ObservableCollection<DataPointViewModel> DataPoints { get; } = new ObservableCollection<DataPointViewModel>();

    public BaseChannelViewModel(ChannelModel model)
    {
        this.Model = model;

        InputUnit = _unitHelper.ToString(this.Model.InputUnit);
        Name = this.Model.InternalName;
        // Lists every possible unit as text, so any choice can be converted back by ToEnum in the
        // setter.
        OutputUnits = _unitHelper.ToString(_unitHelper.PossibleChoices).ToList();

    }

    public ChannelModel Model { get; }

    public string InputUnit { get; }

    public string Name { get; }

    public virtual List<string> OutputUnits { get; }

    public string SelectedOutputUnit
    {
        get => _unitHelper.ToString(Model.OutputUnit);

        // Converts the text to the enum and acts only on a real change, so setting the same unit
        // again raises nothing.
        set
        {
            var newUnit = _unitHelper.ToEnum(value);
            if (Model.OutputUnit != newUnit)
            {
                Model.OutputUnit = newUnit;
                RaisePropertyChanged(nameof(SelectedOutputUnit));

                foreach (var point in DataPoints)
                {
                    // Reads the getter, so points receive the helper's text for the stored enum
                    // rather than the raw value passed in.
                    point.OutputUnit = SelectedOutputUnit;
                }
            }
        }
    }

    public abstract void OnReceiveFocus();

    public abstract void RemoveFocus();

    public virtual void SaveChanges()
    {
        foreach (var point in DataPoints)
        {
            point.SaveChanges();
        }
    }

    protected void InvokeRequestFocus() => RequestFocus?.Invoke(this, EventArgs.Empty);

    protected void InvokeContentChangeRequested(ContentChangeRequestedEventArgs e) =>
        ContentChangeRequested?.Invoke(this, e);

    protected abstract void SubscribeToEvents(DataPointViewModel viewModel);

    protected abstract void UnsubscribeFromEvents(DataPointViewModel viewModel);

    public override string ToString() => Model.ToString();

    /// <summary>
    /// Pass false when the point's model already sits in Model.DataPoints; adding it again would
    /// store it twice. The unit is set before the hooks are attached and the point is listed.
    /// </summary>
    protected void AddDataPoint(DataPointViewModel viewModel, bool addToChannelModel = true)
    {
        if (addToChannelModel)
        {
            Model.DataPoints.Add(viewModel.Model);
        }

        viewModel.OutputUnit = SelectedOutputUnit;

        SubscribeToEvents(viewModel);
        DataPoints.Add(viewModel);
    }

    /// <summary>
    /// Pass false to drop the view model only and leave the model's list as it is.
    /// </summary>
    protected void RemoveDataPoint(DataPointViewModel viewModel, bool removeFromChannelModel = true)
    {
        if (removeFromChannelModel)
        {
            Model.DataPoints.Remove(viewModel.Model);
        }

        UnsubscribeFromEvents(viewModel);
        DataPoints.Remove(viewModel);
    }
}
