/*
 * Lets the user build a list of report pages for one trial, restores them from the trial's stored
 * report input, and exports the selected pages that have a report as PDF or CSV. Pages come from
 * the page factory. Each page's PageGenerated event, and Close, write every page's template input
 * plus the notes back to the trial. Changes to page membership, a page's Report, or the export
 * settings' properties or errors all re-query the two export commands. Both commands need
 * error-free export settings and at least one selected page with a report. Export paths come from
 * ExportSettingsViewModel, and an existing file or directory is only replaced after the user
 * confirms.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

using EldaDex.FileManagement.Shpf;
using EldaDex.Settings;
using EldaDex.Settings.Enums;

using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.Overlay;

using IxdaVik.Enums;
using IxdaVik.Resources;

using Evrelix.WpfToolkit.MVVM;

using FileUtility.File_Writers.Csv.Csv_Grid;

using Evrelix.FileReader.ReportLayout.Input;
using Evrelix.FileUtility.File_Writers.Pdf;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Service;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.Utility;
using Plot_and_Store.Utility.Factories.Analytics;
using Plot_and_Store.ViewModel.Analytics.Reports;

namespace Plot_and_Store.ViewModel.Analytics;

/// <summary>
/// ViewModel for the Trigno Analytics window.
/// Responsible for the interaction between the report data and its UI representation.
/// </summary>
public class TrignoAnalyticsViewModel : PropertyChangedBase, ICustomWindowViewModel
{
    private bool _isThemeToggleEnabled;
    private PageViewModel _selectedPage;

    private readonly DelegateCommand _addPageCommand;
    private readonly DelegateCommand _deletePageCommand;
    /// <summary>
    /// Backs both CloseApplicationCommand and CloseAnalyticsWindowCommand, so either one raises
    /// OnCloseAnalyticsWindow.
    /// </summary>
    private readonly DelegateCommand _closeAnalyticsWindowCommand;

    /// <summary>
    /// Used both for brand-new pages and for pages rebuilt from the stored report input.
    /// </summary>
    private readonly PageViewModelFactory _pageFactory;
    private readonly IReportingService _reportingService;
    private readonly AnalyticsPlotService _plotService;

    /// <summary>
    /// Static, so one writer is shared by every instance of this view model.
    /// </summary>
    private static readonly PdfWriter _writer = new PdfWriter();
    /// <summary>
    /// Turns a page's SelectedTemplate into its display text for the template list written into
    /// each PDF.
    /// </summary>
    private static readonly PageViewModel.TemplateTypeEnumConverter _templateTypeEnumConverter = new PageViewModel.TemplateTypeEnumConverter();

    /// <summary>
    /// Event that triggers when there is a request to close the window.
    /// </summary>
    public event EventHandler OnCloseAnalyticsWindow;

    /// <inheritdoc />
    public ICommand OpenSettingsCommand { get; } = new DelegateCommand(_ => { });

    /// <inheritdoc />
    public TrignoAnalyticsViewModel(PageViewModelFactory pageFactory, AnalyticsTrialViewModel trial, OverlayViewModel overlay, IReportingService reportingService, AnalyticsPlotService plotService)
    {
        _pageFactory = pageFactory;
        _reportingService = reportingService;
        _plotService = plotService;
            
        Trial = trial;
        // The handler is attached before any page is added, so pages restored by LoadConfiguration
        // also get Report listeners and update NumPages.
        Pages = [];
        Pages.CollectionChanged += OnPagesChanged;
        _addPageCommand = new DelegateCommand(OnAddPage);
        // The view passes the selected page; with none selected there is nothing to delete.
        _deletePageCommand = new DelegateCommand(OnDeletePage, obj => obj is PageViewModel);
        _closeAnalyticsWindowCommand = new DelegateCommand(OnCloseAnalyticsCommand);

        // Starts with a page count of 0; OnPagesChanged keeps NumPages in step as pages are added
        // and removed. It must exist before LoadConfiguration, because OnPagesChanged writes to
        // it.
        ExportSettingsViewModel = new ExportSettingsViewModel(trial.Trial.TrialName, Pages.Count);
        ExportSettingsViewModel.ErrorsChanged += OnExportSettingsErrorsChanged;
        // The chosen page range decides which pages are exported, so a change re-queries both commands.
        ExportSettingsViewModel.PropertyChanged += (_, _) =>
        {
            ExportPagesCommand.InvokeCanExecuteChanged();
            ExportDataCommand.InvokeCanExecuteChanged();
        };

        AnalyticsNotesViewModel = new AnalyticsNotesViewModel();

        // Both export commands share one CanExecute rule.
        ExportPagesCommand = new DelegateCommand(OnExportPages, CanExportPages);
        ExportDataCommand = new DelegateCommand(OnExportData, CanExportPages);

        Overlay = overlay;
        // Stored pages are restored first, and a default page is added only when none were stored,
        // so Pages[0] below always exists.
        LoadConfiguration(Trial.Trial.ReportInput);
        if (Pages.Count == 0)
        {
            AddNewPage();
        }
        // Assigns the field directly, so no change notification is raised during construction.
        _selectedPage = Pages[0];
    }

    /// <summary>
    /// Overlay view model for displaying status messages to the user.
    /// </summary>
    public OverlayViewModel Overlay { get; }

    /// <summary>
    /// Command for closing the application.
    /// </summary>
    public ICommand CloseApplicationCommand => _closeAnalyticsWindowCommand;

    /// <summary>
    /// Command for adding a new report page.
    /// </summary>
    public ICommand AddPageCommand => _addPageCommand;

    /// <summary>
    /// Command for deleting a the selected report page.
    /// </summary>
    public ICommand DeletePageCommand => _deletePageCommand;

    /// <summary>
    /// Command for closing the window.
    /// </summary>
    public ICommand CloseAnalyticsWindowCommand => _closeAnalyticsWindowCommand;

    /// <summary>
    /// The selected page.
    /// </summary>
    public PageViewModel SelectedPage
    {
        get => _selectedPage;
        set => SetProperty(ref _selectedPage, value);
    }

    /// <summary>
    /// Observable collection of all pages.
    /// </summary>
    public ObservableCollection<PageViewModel> Pages { get; }

    /// <summary>
    /// View model for selecting options for export.
    /// </summary>
    public ExportSettingsViewModel ExportSettingsViewModel { get; }

    /// <summary>
    /// View model for recording user notes to be attached to a subject.
    /// </summary>
    public AnalyticsNotesViewModel AnalyticsNotesViewModel { get; }

    /// <summary>
    /// View model containing the trial.
    /// </summary>
    public AnalyticsTrialViewModel Trial { get; }

    /// <summary>
    /// Command for exporting pages.
    /// </summary>
    public DelegateCommand ExportPagesCommand { get; }

    /// <summary>
    /// Command for exporting data from pages.
    /// </summary>
    public DelegateCommand ExportDataCommand { get; }

    #region Settings
    /// <summary>
    /// Toggles enabling the theme switch.
    /// </summary>
    public bool IsThemeToggleEnabled
    {
        get => _isThemeToggleEnabled;
        set => SetProperty(ref _isThemeToggleEnabled, value);
    }
    #endregion

    #region Error handling

    /// <inheritdoc />
    public bool DataSourceErrorsPresent => false;
    #endregion

    /// <summary>
    /// Adds a new page to the report.
    /// </summary>
    /// <param name="obj"></param>
    public void OnAddPage(object obj)
    {
        AddNewPage();
    }

    /// <summary>
    /// Deletes a page from the report.
    /// </summary>
    /// <param name="obj"></param>
    public void OnDeletePage(object obj)
    {
        // The cast relies on the command's CanExecute, which admits only a PageViewModel. Removing
        // the page also drops its Report listener in OnPagesChanged.
        var selectedPage = (PageViewModel)obj;
        selectedPage.PageGenerated -= OnPageGenerated;
        Pages.Remove(selectedPage);
    }

    public void OnCloseAnalyticsCommand(object? obj)
    {
        OnCloseAnalyticsWindow?.Invoke(this, EventArgs.Empty);
    }

    /// <inheritdoc />
    public void Close()
    {
        // Stores the current page and notes configuration before the trial is closed.
        UpdateReportConfig();
        Trial.Close();
    }

    private void AddNewPage()
    {
        Pages.Add(CreateNewPage());
    }

    private PageViewModel CreateNewPage(int? pageNumber = null)
    {
        // Numbers follow the current count, and deleting a page does not rename the rest. Pages 1,
        // 2, 3 with page 2 deleted leave a count of 2, so the next page is again numbered 3.
        var nextPage = pageNumber ?? Pages.Count + 1;
        var name = string.Format(Properties.Resources.Page0, nextPage);

        var newPage = _pageFactory.Create(name, Trial);
        // Every generation of this page writes the whole report configuration back to the trial.
        newPage.PageGenerated += OnPageGenerated;
        return newPage;
    }

    private bool CanExportPages(object arg)
    {
        // True only when the export settings have no validation errors and at least one selected
        // page has a Report.
        return !ExportSettingsViewModel.HasErrors && AreSelectedPagesGenerated();
    }

    private void OnExportData(object obj)
    {
        try
        {
            ExportCsvData();
        }
        catch (Exception ex)
        {
            // Failures are shown to the user and traced, not rethrown.
            _reportingService.DisplayMessage(MessageState.Error, Properties.Resources.ExportError, ex.Message);
            System.Diagnostics.Trace.WriteLine(ex);
        }
    }

    private void ExportCsvData()
    {
        // Pages without a Report are skipped. The list is materialized so the selection is read
        // once.
        var exportedPages = GetExportPages()
            .Where(p => p.Report != null)
            .ToList();

        if (!exportedPages.Any())
        {
            // Will never happen because the button for this is disabled if there are no generated pages
            return;
        }

        // An empty suffix makes the export path a directory that holds all the CSV files.
        var directory = new DirectoryInfo(ExportSettingsViewModel.GetExportPath(""));

        if (directory.Exists)
        {
            // Declining the prompt stops the whole CSV export with no message. Accepting deletes
            // the directory and everything in it.
            if (CanOverwriteDirectory(directory))
            {
                Directory.Delete(directory.FullName, true);
            }
            else
            {
                return;
            }
        }
            
        Directory.CreateDirectory(directory.FullName);

        // Pages can share a title, so repeats get a running number. Titles Knee, Knee, Hip give
        // the prefixes "Knee", "Knee 2", "Hip". The first Knee stores 1 with no suffix. The second
        // finds 1, stores 2 and gets " 2".
        var duplicateNameCount = new Dictionary<string, int>();

        foreach (var page in exportedPages)
        {
            string duplicateCountDisplay;

            if (duplicateNameCount.TryGetValue(page.Title, out var result))
            {
                duplicateNameCount[page.Title] = result + 1;
                duplicateCountDisplay = $" {result + 1}";
            }
            else
            {
                duplicateNameCount.Add(page.Title, 1);
                duplicateCountDisplay = string.Empty;
            }

            // Each page writes two files: its calculated-data grid and its displayed-data grid.
            // Each file name combines the page title, the duplicate suffix, a label and the report
            // title.
            WriteCsv(new FileInfo(Path.Combine(directory.FullName, $"{page.Title}{duplicateCountDisplay} {Properties.Resources.Calculations} {page.Report.Title}.csv")), page.Report.AllCalculatedDataGrid);
            WriteCsv(new FileInfo(Path.Combine(directory.FullName, $"{page.Title}{duplicateCountDisplay} {Properties.Resources.DisplayedData} {page.Report.Title}.csv")), page.Report.DisplayedDataGrid);

        }

        _reportingService.DisplayMessage(
            state: MessageState.Success,
            title: Properties.Resources.ExportSuccess,
            description: Properties.Resources.ReportsExportedToCSV);
    }

    private static void WriteCsv(FileInfo file, ICsvGrid<string> reportLayout)
    {
        // Declining the overwrite, or having no grid, skips only this file; the remaining files
        // are still written.
        if (file.Exists && !CanOverwriteFile(file))
        {
            return;
        }

        if (reportLayout == null)
        {
            return;
        }

        // Units are metric unless the application language is Imperial.
        bool useMetric = SettingsUtility.GetApplicationLanguage() != Language.Imperial;
        CsvGridUtil.WriteToFile(reportLayout, file.FullName, useMetric);
    }

    private void OnExportPages(object obj)
    {
        try
        {
            ExportToPdf();
        }
        catch (Exception ex)
        {
            _reportingService.DisplayMessage(MessageState.Error, Properties.Resources.ExportError, ex.Message);
            System.Diagnostics.Trace.WriteLine(ex);
        }
    }

    private void ExportToPdf()
    {
        // Deferred query, so every use below re-reads the selected page indices against Pages.
        var exportedPages = GetExportPages()
            .Where(p => p.Report != null);

        if (!exportedPages.Any())
        {
            // Caught in OnExportPages and shown to the user as an export error.
            throw new InvalidOperationException("Cannot export pages: no pages were generated");
        }

        // Page order in the PDF is the notes page first, then raw trace pages, then the generated
        // reports.
        var pages = new List<IPageLayout>();

        if (ExportSettingsViewModel.ShouldExportNotes)
        {
            pages.Add(new NotesPageLayout(AnalyticsNotesViewModel, Trial.TrialName, Trial.Subject));
        }

        if (ExportSettingsViewModel.ShouldExportRawCharts)
        {
            var ds = new YtDataStream(Trial.Trial);
            // Input channels of all exported pages are merged without duplicates and split into
            // groups of three per raw trace page. Seven channels give pages of 3, 3 and 1.
            foreach (var chunk in exportedPages
                         .SelectMany(p => p.TemplateGenerator.GetInputChannels())
                         .Distinct()
                         .Chunk(3))
            {
                pages.Add(new RawTracePageLayout(_plotService, chunk, ds, Trial.TrialName, Trial.Subject));                        
            }
        }

        pages.AddRange(exportedPages.Select(p => p.Report));

        // One PDF per page where asked, each named after the export file with its page number.
        var documents = ExportSettingsViewModel.ShouldExportAsSeparatePdfs
            ? pages.Select((page, i) => (File: new FileInfo(ExportSettingsViewModel.GetExportPath($" {i + 1}.pdf")), Pages: new List<IPageLayout> { page })).ToList()
            : [(new FileInfo(ExportSettingsViewModel.GetExportPath(".pdf")), pages)];

        // One declined overwrite cancels the whole export before any file is written and before
        // the export path is saved.
        if (documents.Any(d => d.File.Exists && !CanOverwriteFile(d.File)))
        {
            return;
        }

        // The path is saved only once every target file may be written.
        ExportSettingsViewModel.SaveExportPath();

        var allTemplateTypes = new HashSet<string>();

        // Collects from all pages, not only the exported ones, and adds both the enum name and its
        // display text. The set drops repeats.
        foreach (var page in Pages)
        {
            var displayType = _templateTypeEnumConverter.ToString(page.SelectedTemplate);
            allTemplateTypes.Add(page.SelectedTemplate.ToString());
            allTemplateTypes.Add(displayType);
        }

        var pagesTemplateTypesInfo = string.Join(", ", allTemplateTypes);

        // The language enum is passed to the writer as its integer value.
        var useMetricOverride = SettingsUtility.GetApplicationLanguage();

        foreach (var (file, filePages) in documents)
        {
            _writer.Write(file, new AnalyticsPdfDocument(Trial.TrialName, "", filePages, pagesTemplateTypesInfo), (int)useMetricOverride);
        }

        _reportingService.DisplayMessage(
            state: MessageState.Success,
            title: Properties.Resources.ExportSuccess,
            description: string.Format(Properties.Resources.Exported, string.Join(", ", documents.Select(d => d.File.Name))));
    }

    private bool AreSelectedPagesGenerated()
    {
        return GetExportPages().Any(p => p.Report != null);
    }

    private IEnumerable<PageViewModel> GetExportPages()
    {
        // Each index from the export settings maps straight into Pages. This depends on NumPages
        // tracking Pages.Count through OnPagesChanged.
        return ExportSettingsViewModel.GetSelectedPageIndicies().Select(i => Pages[i]);
    }

    private static bool CanOverwriteFile(FileInfo file)
    {
        var result = CustomMessageBox.Show(
            Properties.Resources.FileAlreadyExists,
            message: string.Format(Properties.Resources._0AlreadyExistsWouldYouLikeToOverwriteThisFile, file.Name),
            MessageBoxButton.YesNo);

        // Any answer other than Yes, including closing the box, counts as no.
        return result == System.Windows.MessageBoxResult.Yes;
    }
    
    private static bool CanOverwriteDirectory(DirectoryInfo directory)
    {
        var result = CustomMessageBox.Show(
            Properties.Resources.DirectoryAlreadyExists,
            message: string.Format(Properties.Resources._0AlreadyExistsWouldYouLikeToOverwriteThisDirectory, directory.Name),
            MessageBoxButton.YesNo);

        return result == System.Windows.MessageBoxResult.Yes;
    }

    private void OnPagesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Updated before the Move check, so the count is refreshed for every kind of change.
        ExportSettingsViewModel.NumPages = Pages.Count;
        // A move keeps the same pages in the collection, so no handlers change.
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
        {
            return;
        }

        if(e.NewItems != null)
        {
            foreach(var item in e.NewItems)
            {
                if(item is PageViewModel page)
                {
                    // Listens only for Report changes through the weak event manager, so
                    // generating a page can enable the export commands.
                    PropertyChangedEventManager.AddHandler(page, OnPageReportChanged, nameof(PageViewModel.Report));
                }
            }
        }

        if (e.OldItems != null)
        {
            foreach (var item in e.OldItems)
            {
                if (item is PageViewModel page)
                {
                    PropertyChangedEventManager.RemoveHandler(page, OnPageReportChanged, nameof(PageViewModel.Report));
                }
            }
        }

        ExportPagesCommand.InvokeCanExecuteChanged();
        ExportDataCommand.InvokeCanExecuteChanged();
    }

    private void OnPageReportChanged(object? sender, PropertyChangedEventArgs e)
    {
        ExportPagesCommand.InvokeCanExecuteChanged();
        ExportDataCommand.InvokeCanExecuteChanged();
    }

    private void OnPageGenerated(object? sender, EventArgs e)
    {
        UpdateReportConfig();
    }

    private void UpdateReportConfig()
    {
        // Takes input from every page, selected or not, in collection order.
        var pageInputs = Pages.Select(p => p.GetTemplateInput()).ToList();

        Trial.UpdateReportConfiguration(new ReportInput(pageInputs, AnalyticsNotesViewModel.Notes));
    }

    /// <summary>
    /// Loads the notes and pages stored in the report configuration.
    /// </summary>
    /// <param name="reportInput"></param>
    private void LoadConfiguration(ReportInput reportInput)
    {
        // Notes are restored before the pages are rebuilt.
        AnalyticsNotesViewModel.Notes = reportInput.Notes;
        foreach (var pageInput in reportInput.Pages)
        {
            var page = _pageFactory.Create(pageInput.PageName, Trial);
            // The handler is attached after loading, so a PageGenerated raised while loading does
            // not trigger a configuration save.
            page.LoadConfiguration(pageInput);
            page.PageGenerated += OnPageGenerated;
            Pages.Add(page);
        }
    }

    private void OnExportSettingsErrorsChanged(object sender, DataErrorsChangedEventArgs e)
    {
        // Validation errors in the export settings block both exports, so the commands are
        // re-queried whenever errors change.
        ExportPagesCommand.InvokeCanExecuteChanged();
        ExportDataCommand.InvokeCanExecuteChanged();
    }
}
