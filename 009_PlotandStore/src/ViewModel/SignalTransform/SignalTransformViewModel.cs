/*
 * Hosts the overlay where the user picks EMG channels and a transform type, previews them on a
 * plot, and applies the transform to the stored trial. The constructor turns the trial's
 * components into plottable ones, hands them to both the plot and the channel selector, and wires
 * plot selection changes back into the channel selection. Applying closes the overlay in favor of
 * a loading overlay, runs the chosen specification's Apply on a background thread, then awaits the
 * reload callback; failures are logged and shown as an error popup.
 */
using SolmeLix.Utils;
using EldaDex.API.Transforms;
using EldaDex.FileManagement.WritingContexts;
using EldaDex.Models;
using EldaDex.Models.Enums;
using EldaDex.Utility;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Builder.ModelBuilders.Utility.FileWrapper;
using Microsoft.Extensions.Logging;
using Plot_and_Store.Properties;
using Plot_and_Store.Service;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.SignalTransform.TransformSpecifications;
using Plotter.Model;
using Plotter.ViewModel.Controls;
using Plotter.ViewModel.Overlay;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.SignalTransform;

// Manages the state for the Signal Transform process.
public class SignalTransformViewModel : PropertyChangedBase, IOverlayContent
{
    private ITransformSpecifications _selectedType;

    private readonly ILogger<SignalTransformViewModel> _logger;
    private readonly OverlayViewModel _overlay;
    private readonly StaticReviewTrialStorage _storage;
    private readonly Func<Task> _reload;

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public SignalTransformViewModel(ILogger<SignalTransformViewModel> logger, StaticReviewTrialStorage storage, Func<Task> reload, OverlayViewModel overlay)
    {
        _logger = logger;
        _storage = storage;
        _reload = reload;
        _overlay = overlay;

        // Each trial component is rebuilt through a builder that copies its details and keeps only
        // channels that are both displayed and EMG; components left with no channels are dropped.
        var components = _storage.Trial.Components
            .Select(c => BuilderUtility.InformationTransfer<IShpfComponentBuilder, MasterBridgeComponent.TrialComponentBuilder>(
                new LamdaInformer<IShpfComponentBuilder>(b =>
                {
                    new FileComponentWrapper(c).Inform(b);

                    var channels = c.Channels.Where(chan => chan.DisplayChannel && chan.ChannelType.Equals(ChannelTypes.EMG))
                        .Select(d => new FileChannelWrapper(d));

                    b.SetChannelBuilders(channels);
                }), new MasterBridgeComponent.TrialComponentBuilder())
                .Build())
            .Where(c => c.Channels.Any());

        // The query is lazy, so each ToList rebuilds the components and the plot and the channel
        // selector get separate instances.
        PlotOverlayBaseViewModel = new(components.ToList<IPlotterComponent>());
        PlotOverlayBaseViewModel.PropertyChanged += UpdateOnPlotOverlayChanged;

        // Preselects the channel the plot currently has selected, so the two start in agreement.
        SelectedChannels = new(components.ToList<IPlotterComponent>(), false, new[] { PlotOverlayBaseViewModel.SelectedChannel.Guid });
        TypeOptions = new()
        {
            new RmsSpecificationsViewModel(),
            new NormalizationSpecificationsViewModel(PlotOverlayBaseViewModel.RangeSelectionViewModel, PlotOverlayBaseViewModel.HorizontalLineViewModel)
        };
        // Assigning through the setter sets the annotation flags and populates the plot for the
        // first option.
        SelectedType = TypeOptions.First();

        ApplyCommand = new AsyncCommand(OnApply, HandleException);
        CloseCommand = new DelegateCommand(OnClose);
    }

    public TransformPlotOverlayBaseViewModel PlotOverlayBaseViewModel { get; }
    public ChannelSelectionViewModel SelectedChannels { get; }
    public ObservableCollection<ITransformSpecifications> TypeOptions { get; }
    public ITransformSpecifications SelectedType
    {
        get => _selectedType;
        set
        {
            // Null and unchanged values are ignored, so the plot is only repopulated on a real
            // change.
            if (_selectedType == value || value == null)
                return;

            _selectedType = value;
            // Only normalization shows the range and horizontal line annotations, which are the
            // same objects the normalization specification was given in the constructor.
            PlotOverlayBaseViewModel.ShouldAddRangeAnnotations = (_selectedType?.TransformType == StaticTransformType.Normalization);
            PlotOverlayBaseViewModel.ShouldAddHorizontalLineAnnotation = (_selectedType?.TransformType == StaticTransformType.Normalization);
            PlotOverlayBaseViewModel.PopulatePlot();
            RaisePropertyChanged(nameof(SelectedType));
        }
    }

    public ICommand ApplyCommand { get; }
    public ICommand CloseCommand { get; }

    // Applies the transform. When there is no channel selected close the overlay
    private async Task OnApply()
    {
        await ApplyToChannels(SelectedChannels.SelectedChannels);
    }

    private async Task ApplyToChannels(List<Guid> channels)
    {
        // An empty selection just closes the overlay with no follow-up content.
        if (channels.Count == 0)
        {
            CloseRequested?.Invoke(this, new(null));
            return;
        }

        var loadingOverlay = new LoadingOverlayViewModel() { LoadingMessage = Resources.ProcessingTransform };
        // The loading overlay travels in the close request's arguments as the content that should
        // replace this one.
        CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs(loadingOverlay));

        // Run on a background thread
        await Task.Run(() =>
        {
            // Process channels
            var processor = new TrialMultiStaticTransformProcessor(_storage);
            SelectedType.Apply(channels, processor);
        });

        // The reload runs only after the background transform has finished.
        await _reload();
    }

    // Handles exception
    public void HandleException(Exception e)
    {
        // Logs the failure and shows an error popup through the overlay passed to the constructor.
        _logger.LogError(e, "Error applying and loading transform");
        _overlay.Show(new PopupMessageOverlayViewModel(MessageState.Error, Resources.NormalizationError, Resources.CouldNotNormalizeFile));
    }

    public void Load()
    {
    }

    // Close overlay
    private void OnClose(object obj)
    {
        // Detaching here stops plot selection changes from driving the channel selector after the
        // overlay closes.
        PlotOverlayBaseViewModel.PropertyChanged -= UpdateOnPlotOverlayChanged;
        CloseRequested?.Invoke(this, new(null));
    }

    // Update that selected channel based on which is selected in the plot
    private void UpdateOnPlotOverlayChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A plot selection already in the checked set leaves it alone; otherwise the checked set
        // is replaced by that one channel, e.g. with A and B checked, selecting C leaves only C,
        // but selecting A keeps A and B.
        if (e.PropertyName == nameof(PlotOverlayBaseViewModel.SelectedChannel)
            && !SelectedChannels.SelectedChannels.Contains(PlotOverlayBaseViewModel.SelectedChannel.Guid))
        {
            foreach (var sensor in SelectedChannels.Sensors)
            {
                foreach (var channel in sensor.Channels)
                {
                    channel.IsSelected = channel.Guid == PlotOverlayBaseViewModel.SelectedChannel.Guid;
                }
            }
            
            SelectedChannels.UpdateSelectedChannels();
        }
    }
}
