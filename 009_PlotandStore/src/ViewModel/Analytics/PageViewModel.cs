/*
 * Backs one analytics page. Choosing a template type makes the factory build a report variant
 * selector. The first selector creates the page's template generator for the trial, and later ones
 * are swapped into it. The generate command then either loads a stored report or generates a fresh
 * one into Report, and raises PageGenerated when it succeeds. LoadConfiguration restores a saved
 * page: the template is set first, because that is what creates the generator, and only then are
 * the generator's configuration and content applied. The _loading flag, TemplateGenerator and
 * CanRefresh together decide whether the command is enabled and which path it takes.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Enums;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Service;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Factories.Analytics;
using Plot_and_Store.ViewModel.Analytics.Reports;
using Plot_and_Store.ViewModel.Analytics.TemplateGenerators;
using Evrelix.FileReader.ReportLayout.Input;
using Microsoft.Extensions.Logging;

namespace Plot_and_Store.ViewModel.Analytics
{
    public class PageViewModel : PropertyChangedBase
    {
        private readonly ILogger<PageViewModel> _logger;
        private readonly AnalyticsTrialViewModel _trial;
        private readonly TemplateGeneratorFactory _templateGeneratorFactory;
        private bool _loading = false;
        /// <summary>
        /// Shared by every instance; it maps a stored template identifier back to a TemplateType
        /// when a configuration is loaded.
        /// </summary>
        private static FileUtilityTemplateTypeConverter _converter = new FileUtilityTemplateTypeConverter();

        private IReportingService _reportingService { get; set; }

        // ==================== CONSTRUCTOR ====================
        public PageViewModel(
            ILogger<PageViewModel> logger,
            string title,
            AnalyticsTrialViewModel trial,
            TemplateGeneratorFactory templateGeneratorFactory,
            IReportingService reportingService)
        {
            _logger = logger;
            _title = title;
            _trial = trial;
            _templateGeneratorFactory = templateGeneratorFactory;
            _reportingService = reportingService;

            TemplateOptions = new ObservableCollection<TemplateType>();
            foreach (var templateType in Enum.GetValues<TemplateType>())
            {
                TemplateOptions.Add(templateType);
            }

            SelectedTemplate = TemplateType.None;

            _templateOptionsWithTooltips = new ObservableCollection<TemplateOption>
            {
                new TemplateOption(TemplateType.Amplitude, Properties.Resources.AnalyzeMaxAndAverageAmplitudesBetween38MusclesOverTimeAndAsAProportionOfTotalMuscleActivations),
                new TemplateOption(TemplateType.Cyclical, Properties.Resources.Analyze14MusclesOverCyclicalEventsForAverageMuscleActivityAndStandardDeviations),
                new TemplateOption(TemplateType.Symmetry, Properties.Resources.Analyze2MusclesForAmplitudeTimingAndSymmetryBasedStatistics),
                new TemplateOption(TemplateType.CoActivation, Properties.Resources.Analyze2AgonisticAntagonisticMusclesForCorrelationsInAmplitudeAndActivationOnsetOffsetTimings)
            };

            // The command is enabled only when CanGeneratePage allows it, and any exception thrown
            // while generating is routed to HandleGeneratePageException instead of escaping.
            GeneratePageCommand = new AsyncCommand(OnGeneratePageAsync, CanGeneratePage, HandleGeneratePageException);
            GeneratePageButtonContent = new ButtonContent(GeneratePageCommand, Properties.Resources.GenerateAnalytics);
        }

        // ==================== PROPERTIES ====================
        private string _title;
        public string Title { get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        private TemplateType _selectedTemplate;
        public TemplateType SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                // Writes of None are ignored, so the constructor's assignment does not raise a
                // change or build a generator.
                if (value == TemplateType.None) return;
                // The first real choice removes the leading None entry so it can't be picked
                // again. Because the backing field no longer equals None after that choice, a real
                // entry at index 0 is never removed by later selections.
                if (_selectedTemplate == TemplateType.None && TemplateOptions[0] == _selectedTemplate) // Remove "None" option
                {
                    TemplateOptions.RemoveAt(0);
                }

                // The generator and tooltip bindings are refreshed only when the value actually
                // changes, so choosing the same template again keeps the current generator.
                if (SetProperty(ref _selectedTemplate, value))
                {
                    SetTemplateGenerator();
                    RaisePropertyChanged(nameof(SelectedTooltip));
                    RaisePropertyChanged(nameof(SelectedTemplateWithTooltip));
                }
            }
        }

        public TemplateOption SelectedTemplateWithTooltip
        {
            // Yields null while no template is chosen, because the tooltip list has no None entry.
            get => _templateOptionsWithTooltips.FirstOrDefault(x => x.Type == SelectedTemplate);
            set
            {
                // A null write is ignored, so the chosen template can't be cleared through this
                // property.
                if (value != null)
                {
                    SelectedTemplate = value.Type;
                }
            }
        }

        public ObservableCollection<TemplateType> TemplateOptions { get; }

        /// <summary>
        /// Returns an empty string for None; otherwise it returns the tooltip of the matching
        /// option.
        /// </summary>
        public string SelectedTooltip => SelectedTemplate == TemplateType.None ? "" : _templateOptionsWithTooltips.FirstOrDefault(o => o.Type == SelectedTemplate).Tooltip;

        /// <summary>
        /// Maps every TemplateType, None included, to its localized display text.
        /// </summary>
        public class TemplateTypeEnumConverter : EnumHelper<TemplateType>
        {
            protected override Dictionary<TemplateType, string> Conversions { get; } = new Dictionary<TemplateType, string>
            {
                {TemplateType.None, Properties.Resources.NoneReportType},
                {TemplateType.Amplitude, Properties.Resources.Amplitude},
                {TemplateType.Cyclical, Properties.Resources.Cyclical},
                {TemplateType.Symmetry, Properties.Resources.Symmetry},
                {TemplateType.CoActivation, Properties.Resources.CoActivation}
            };
        }

        private ObservableCollection<TemplateOption> _templateOptionsWithTooltips;
        public ObservableCollection<TemplateOption> TemplateOptionsWithTooltips
        {
            get { return _templateOptionsWithTooltips; }
        }

        private TemplateGeneratorViewModel _templateGenerator;

        public TemplateGeneratorViewModel TemplateGenerator
        {
            get => _templateGenerator;
            set 
            {
                // The old generator is kept so its CanRefresh listener can be detached after
                // SetProperty overwrites the field. The new generator's listener then keeps the
                // command's enabled state in step with it.
                TemplateGeneratorViewModel previous = _templateGenerator;
                if (SetProperty(ref _templateGenerator, value))
                {
                    if (previous is not null)
                        PropertyChangedEventManager.RemoveHandler(previous, OnCanRefreshChanged, nameof(TemplateGeneratorViewModel.CanRefresh));
                    PropertyChangedEventManager.AddHandler(_templateGenerator, OnCanRefreshChanged, nameof(TemplateGeneratorViewModel.CanRefresh));
                    // A report from the previous generator is cleared so it isn't shown as if it
                    // came from the new one.
                    Report = null;
                    GeneratePageCommand.InvokeCanExecuteChanged();
                }
            }
        }

        private IReportLayout _report;
        public IReportLayout Report
        { 
            get { return _report; }
            private set { SetProperty(ref _report, value); }
        }

        public ButtonContent GeneratePageButtonContent { get; }
        public AsyncCommand GeneratePageCommand { get; }

        // ==================== METHODS ====================

        public event EventHandler? PageGenerated;

        /// <summary>
        /// Only the four real template types produce a selector; for any other value, selector
        /// stays null and the current generator is left untouched.
        /// </summary>
        private void SetTemplateGenerator()
        {
            IReportVariantSelector? selector = null;
            switch (SelectedTemplate)
            {
                case TemplateType.Amplitude:
                {
                    selector = _templateGeneratorFactory.CreateAmplitudeTemplateGenerator();
                    break;
                }
                case TemplateType.Cyclical:
                {
                    selector = _templateGeneratorFactory.CreateCyclicTemplateGenerator();
                    break;
                }
                case TemplateType.Symmetry:
                {
                    selector = _templateGeneratorFactory.CreateSymmetryTemplateGenerator();
                    break;
                }
                case TemplateType.CoActivation:
                {
                    selector = _templateGeneratorFactory.CreateCoActivationTemplateGenerator();
                    break;
                }
            }
            if (selector is not null)
            {
                UpdateSelector(selector);
            }
        }

        private void UpdateSelector(IReportVariantSelector selector)
        {
            // The first selector creates the generator bound to the trial. Later selectors are
            // passed to the existing generator, so the TemplateGenerator setter, with its report
            // reset and listener wiring, does not run again.
            if (TemplateGenerator is null)
            {
                TemplateGenerator = _templateGeneratorFactory.CreateTemplateGenerator(_trial, selector);
            }
            else
            {
                TemplateGenerator.SetReportVariantSelector(selector);
            }
        }

        private bool CanGeneratePage()
        {
            if (TemplateGenerator is null) return false;
            // The command is enabled when the generator can refresh, or while a restored page is
            // waiting to load a report that the generator says already exists.
            return TemplateGenerator.CanRefresh || (_loading && TemplateGenerator.CanLoadExisting);
        }

        private async Task OnGeneratePageAsync()
        {
            if (TemplateGenerator is null)
            {
                throw new InvalidOperationException("Cannot generate page: TemplateGenerator is null");
            }

            // The flag is cleared and CanExecute re-evaluated before awaiting, so a stored report
            // is loaded only once and later presses generate a fresh report.
            if (_loading)
            {
                _loading = false;
                GeneratePageCommand.InvokeCanExecuteChanged();
                Report = await TemplateGenerator.LoadExistingReportAsync();
            }
            else
            {
                Report = await TemplateGenerator.GenerateReportAsync();
            }
            // Raised only after Report was assigned without an exception; failures go to the
            // command's exception handler instead.
            PageGenerated?.Invoke(this, EventArgs.Empty);
        }


        private void HandleGeneratePageException(Exception exception)
        {
            // The failure is logged with its exception and also shown to the user, with the
            // exception message as the text.
            _logger.LogWarning(exception, "Could not generate analytics page");
            _reportingService.DisplayMessage(MessageState.Error, "Generate Report Error", $"{exception.Message}");
        }

        private void OnCanRefreshChanged(object? sender, PropertyChangedEventArgs e)
        {
            GeneratePageCommand.InvokeCanExecuteChanged();
        }

        public PageInput GetTemplateInput()
        {
            // With no generator, both the input and the page content are null, but the title is
            // still saved.
            return new PageInput(_title, TemplateGenerator?.GetInput(), TemplateGenerator?.GetReportPage());
        }

        internal void LoadConfiguration(PageInput pageInput)
        {
            // A page saved without a template restores nothing.
            if (pageInput.Template is null) return;

            // Setting the template first creates or updates the generator, which the following
            // steps need. If the same template was already chosen, the existing generator is
            // reused as it is.
            SelectedTemplate = _converter.ToOther(pageInput.Template.TemplateIdentifier);
            if (TemplateGenerator is not null)
            {
                TemplateGenerator.LoadConfiguration(pageInput.Template);
                if (pageInput.PageContent is not null)
                {
                    TemplateGenerator.LoadPageContent(pageInput.PageContent);
                }

                // When a stored report is available, the flag is set before executing so that
                // OnGeneratePageAsync takes the load path, and !_loading keeps a second load from
                // being started while one is pending. Otherwise, the command is only re-enabled if
                // the generator can refresh.
                if (TemplateGenerator.CanLoadExisting && !_loading)
                {
                    _loading = true;
                    GeneratePageCommand.Execute(this);
                }
                else if (TemplateGenerator.CanRefresh)
                {
                    GeneratePageCommand.InvokeCanExecuteChanged();
                }
            }
        }
    }
}
