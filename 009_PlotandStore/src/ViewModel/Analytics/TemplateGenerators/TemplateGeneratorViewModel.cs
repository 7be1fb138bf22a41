using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Evrelix.FileReader.ReportLayout.Input;
using IxdaVik.BaseClasses;
using Plot_and_Store.Utility.Factories.Analytics;
using Plot_and_Store.ViewModel.Analytics.Reports;
using Plot_and_Store.ViewModel.Analytics.Display;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Utility.Analytics;
using Plot_and_Store.ViewModel.Analytics.MetricSettings;
using Plot_and_Store.Service.Analytics;

using FileUtilityInputNumericChannel = Evrelix.FileReader.ReportLayout.Input.AnalyticsChannel;

namespace Plot_and_Store.ViewModel.Analytics.TemplateGenerators;

/// <summary>
/// Drives report generation for one trial: holds the selected report variant, the channel, global
/// and time-range inputs, and the last generated or loaded report so it can be compared against
/// current settings.
/// </summary>
public class TemplateGeneratorViewModel : PropertyChangedBase, ITemplateGenerator
{
    static readonly FileUtilityTemplateTypeConverter _converter = new();

    private readonly AnalyticsPlotService _plotService;
    private readonly AnalyticsChannelPropertiesFactory _channelPropertiesFactory;
    private readonly AnalyticsTrialViewModel _trial;

    private readonly List<AnalyticsChannelProperties> _allChannelInfo;
    private IReadOnlyList<string> _channelCountOptions;

    private IReportVariantSelector _reportVariantSelector;
    private string _selectedVariantName;
    private ReportLayoutGridViewModel _selectedVariant;

    private bool _canRefresh = false;
    public ObservableCollection<AnalyticsChannelProperties> ChannelInfo { get; } = [];

    public TemplateGeneratorViewModel(
        AnalyticsTrialViewModel trial,
        AnalyticsPlotService plotService, IReportVariantSelector reportVariantSelector)
    {
        _trial = trial;
        _plotService = plotService;
        _allChannelInfo = [];
        PeriodOfInterestViewModel = new PeriodOfInterestViewModel();
        PeriodOfInterestViewModel.TrialDuration = TrialLength;
        GlobalInputs = new(new(), _trial);
        // Weak event subscriptions, so this viewmodel does not keep the inputs or the trial alive;
        // refresh state is recomputed whenever any completeness flag flips.
        PropertyChangedEventManager.AddHandler(GlobalInputs, OnSelectionsChanged, nameof(GlobalTemplateInputsViewModel.AreSelectionsComplete));
        _channelPropertiesFactory = new(_trial, GlobalInputs);
        PropertyChangedEventManager.AddHandler(_trial, OnTrialPropertyChanged, nameof(AnalyticsTrialViewModel.MarkerGroups));
        // The property name is passed as a literal, so renaming it on the trial silently stops
        // rep-count updates.
        PropertyChangedEventManager.AddHandler(_trial, OnTrialPropertyChanged, "SharedNameMarkers");

        // Must run last: it needs the factory and GlobalInputs built above, and it fills every
        // field that MemberNotNull promises.
        SetReportVariantSelector(reportVariantSelector);
    }

    /// <summary>
    /// Whether the options for generating a report variant should be exposed to the user
    /// </summary>
    public bool ShowVariants => _reportVariantSelector.Options.Count > 1;

    /// <summary>
    /// The variant of a report type currently selected for generation
    /// </summary>
    public string SelectedVariant { get => _selectedVariantName; set { if (_selectedVariantName != value) UpdateSelectedVariant(value); } }

    /// <summary>
    /// The options that can be passed into <see cref="SelectedVariant"/> to generate a report.
    /// <br/>These options are currently specified by the <see cref="IReportVariantSelector"/>.
    /// </summary>
    public IReadOnlyList<string> ChannelCountOptions
    {
        get => _channelCountOptions;
        set
        {
            if (SetProperty(ref _channelCountOptions, value))
                RaisePropertyChanged(nameof(ShowVariants));
        }
    }
    public PeriodOfInterestViewModel PeriodOfInterestViewModel { get; }
    public GlobalTemplateInputsViewModel GlobalInputs { get; }
    public bool CanRefresh { get => _canRefresh; private set => SetProperty(ref _canRefresh, value); }
    public bool CanLoadExisting => _displayedReport != null;
    /// <summary>
    /// Throws when ChannelInfo is empty, since Min has no elements; it is only reached after
    /// ResetChannelList has shown at least one channel.
    /// </summary>
    public int MaxRepCount => ChannelInfo.Min(chan => chan.EventRegionSelector.Count);
    public double TrialLength => _trial.Trial.CollectionLength;
    
    /// <summary>
    /// Update the options that can be generated from here based on the specified selector.
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    [MemberNotNull(nameof(_reportVariantSelector), nameof(_channelCountOptions), nameof(_selectedVariantName), nameof(_selectedVariant))]
    public void SetReportVariantSelector(IReportVariantSelector variantSelector)
    {
        // Channel viewmodels are only ever added, never removed, so selections on extra channels
        // survive switching to a variant that needs fewer.
        _reportVariantSelector = variantSelector;

        // Ensure enough channel info viewmodels are available
        var need = Math.Max(_reportVariantSelector.MaxChannelCount - _allChannelInfo.Count, 0);
        for (var i = 0; i < need; i++)
        {
            var vm = _channelPropertiesFactory.Create(Properties.Resources.SensorName);
            PropertyChangedEventManager.AddHandler(vm, OnSelectionsChanged, nameof(AnalyticsChannelProperties.AreSelectionsComplete));
            _allChannelInfo.Add(vm);
        }

        ChannelCountOptions = _reportVariantSelector.Options;
        // Passing no name falls back to the first option, which also clears a name that the new
        // selector does not offer.
        UpdateSelectedVariant();

        if (_reportVariantSelector is null || _channelCountOptions is null 
            || _selectedVariantName is null || _selectedVariant is null)
            throw new ArgumentException("Report Variant incorrectly loaded");
    }

    public async Task<IReportLayout> GenerateReportAsync()
    {
        // Generate and store the report
        if (!ChannelInfo.Any(c => c.AreSelectionsComplete) || ChannelInfo.Any(c => c.SelectedChannel is null))
            throw new InvalidOperationException("Cannot generate report: channel selections are incomplete");

        // Assumes ChannelInfo holds exactly as many entries as the variant has channels, which
        // ResetChannelList keeps true.
        for (var idx = 0; idx < _selectedVariant.Channels.Count(); idx++)
            _selectedVariant.Channels[idx].LinkedChannel = ChannelInfo[idx];

        // Take only the number that this report requires
        IAnalyticsDataStream stream = new AnalyticsDataStream(_trial.Trial, PeriodOfInterestViewModel.MetricSettings, 
            _allChannelInfo.Take(_selectedVariant.Channels.Count()));

        var (layout, data) = await _selectedVariant.GetPageLayoutAsync(stream, _trial.TrialName, _trial.Subject, PeriodOfInterestViewModel.StartRep);
        // Stores the inputs alongside the result so WouldGenerateDifferent can later compare them
        // with the live settings.
        _displayedReport = new(GetInput(), _selectedVariant, data);
        return layout;
    }

    public async Task<IReportLayout> LoadExistingReportAsync()
    {
        ArgumentNullException.ThrowIfNull(_displayedReport, nameof(_displayedReport));

        // Unlinks the live channel viewmodels so the stored report draws from its saved data
        // rather than from current selections.
        foreach (var channelRep in _displayedReport.Layout.Channels)
            channelRep.LinkedChannel = null;

        // A time-span filter has no rep number, so rendering starts at rep 1.
        var startRep = (_displayedReport?.Input?.TimeFilter as RepsFilter)?.StartRep ?? 1;
        return await _displayedReport.Layout.GetPageLayoutAsync(_displayedReport.Data, _trial.TrialName,
            _trial.Subject, startRep);
    }

    private void SetCanRefresh()
    {
        // Needs every shown channel complete, while GenerateReportAsync accepts any complete one.
        CanRefresh = ChannelInfo.All(c => c.AreSelectionsComplete) && GlobalInputs.AreSelectionsComplete;
        PeriodOfInterestViewModel.MaxRepCount = MaxRepCount;
    }
    private void OnSelectionsChanged(object sender, PropertyChangedEventArgs e) => SetCanRefresh();
    private void OnTrialPropertyChanged(object sender, PropertyChangedEventArgs e)
        => PeriodOfInterestViewModel.MaxRepCount = MaxRepCount;

    /// <summary>
    /// Reset the list of channels that can be configured
    /// </summary>
    private void ResetChannelList()
    {
        // Raises a Reset notification, so bound lists rebuild before the subset is added back.
        ChannelInfo.Clear();

        // Show only the number that this report requires
        foreach (var info in _allChannelInfo.Take(_selectedVariant?.Channels.Count() ?? 0))
            ChannelInfo.Add(info);

        SetCanRefresh();
    }

    /// <summary>
    /// Select a variant of the availble options
    /// </summary>
    private void UpdateSelectedVariant(string name = null)
    {
        // If name is null or not valid, default to the first one
        _selectedVariantName = name is null || !_reportVariantSelector.Options.Contains(name) ? 
            _reportVariantSelector.Options.First() : name;
        _selectedVariant = _reportVariantSelector.GetVariant(_selectedVariantName);
        GlobalInputs.UpdateInputConfiguration(_selectedVariant.InputConfiguration);
        RaisePropertyChanged(nameof(SelectedVariant));
        ResetChannelList();
    }

    #region LoadSave

    /// <summary>
    /// Whether the version represented by this viewmodel would produce different results than the 
    /// underlying file's stored version
    /// </summary>
    public bool WouldGenerateDifferent
    {
        get
        {
            // With no report shown there is nothing to compare against, so no difference is
            // reported.
            if (_displayedReport is null) return false;
            return !_displayedReport.Input.Equals(GetInput());
        }
    }

    /// <summary>
    /// Get the status of this report in a way that can be stored to a file
    /// </summary>
    public TemplateInput GetInput() =>
        new(_converter.ToEnum(_reportVariantSelector.Identifier.Type), _reportVariantSelector.Identifier.TemplateVersion, 
            SelectedVariant,
            ChannelInfo.Select(ci => ci.GetChannel()).ToList(), GlobalInputs.GetGlobalInput(), 
            PeriodOfInterestViewModel.GetRegionSelector());

    public GeneratedReportData GetReportPage() => _displayedReport?.GetReportPage();

    private record GeneratedReport(
        TemplateInput Input,
        ReportLayoutGridViewModel Layout,
        CalculatedData Data)
    {
        public GeneratedReportData GetReportPage() => new(Input, Layout.ToFileFormat("default"), Data.ToFileFormat());
    }
    /// <summary>
    /// The currently-displayed report, if one has been generated
    /// </summary>
    private GeneratedReport _displayedReport;

    public void LoadConfiguration(TemplateInput template)
    {
        // Goes through the setter, which resets the channel list to the new variant's size before
        // the channels below are loaded.
        SelectedVariant = template.TemplateVariant;

        // Have to go by index because the ObservableCollection might not match (e.g. if the previous template had only 1 channel)
        for (var idx = 0; idx < Math.Min(template.Channels.Count, ChannelInfo.Count); idx++)
            ChannelInfo[idx].LoadConfiguration(template.Channels[idx]);
        GlobalInputs.LoadConfiguration(template.GlobalInput);
        PeriodOfInterestViewModel.LoadConfiguration(template.TimeFilter);
    }
    
    public void LoadPageContent(GeneratedReportData pageContent)
    {
        // Replaces the displayed report without touching the current inputs, so
        // WouldGenerateDifferent can flag saved settings that differ from the live ones.
        _displayedReport = new(pageContent.TemplateInput,
            pageContent.PageLayout.ToLayoutGrid(_plotService),
            CalculatedData.ToDiscover(pageContent.MetricCalculator));
    }
    #endregion

    public IEnumerable<InputChannelModel> GetInputChannels()
    {
        foreach (var ci in ChannelInfo)
            if (ci.SelectedSensor is not null && ci.SelectedChannel is not null)
                yield return new(ci.SelectedSensor, ci.SelectedChannel);
    }

}
