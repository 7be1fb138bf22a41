/*
 * Holds the options for exporting a trial: output file name and folder fields, a 1-based page
 * range, and flags for separate PDFs, raw charts and notes. The folder starts at the saved default
 * export folder, or at the user's Documents folder when the saved one does not exist. Errors from
 * the two field view models are forwarded, so this view model reports them under the field's
 * property name. SaveExportPath writes the chosen folder back to settings.
 */
using SolmeLix.Bridge;
using IxdaVik.BaseClasses;
using Plot_and_Store.ViewModel.Export.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Plot_and_Store.Properties;
using EldaDex.Settings;
using System.IO;

namespace Plot_and_Store.ViewModel.Analytics
{
    public class ExportSettingsViewModel : ValidateUserInputBase
    {
        //MARK: Private members

        private int _startPage;

        private int _endPage;

        private int _numPages;

        private bool _shouldExportAsSeparatePdfs;

        private bool _shouldExportRawCharts;

        private bool _shouldExportNotes;

        //MARK: Init

        public ExportSettingsViewModel(string trialName, int initialNumPages)
        {
            FileNameField = new FileNameFieldViewModel(false)
            {
                FileNameWithoutExtension = trialName
            };
            FileNameField.ErrorsChanged += OnFileNameErrorsChanged;

            string defaultDir = MasterBridge.Instance.SettingsManager.Settings.ExportDefaultFolderPath;
            if (!Directory.Exists(defaultDir))
            {
                defaultDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            FileDirectoryField = new DirectoryPathFieldViewModel(defaultDir);
            FileDirectoryField.ErrorsChanged += OnFileDirectoryErrorsChanged;

            // NumPages goes through its setter and raises a change, while the default range of 1
            // to 10 is written straight to the fields. GetSelectedPageIndicies trims that range to
            // NumPages.
            NumPages = initialNumPages;
            _startPage = 1;
            _endPage = 10;
        }

        //MARK: Public Bindable Properties

        public FileNameFieldViewModel FileNameField { get; }

        public DirectoryPathFieldViewModel FileDirectoryField { get; }

        public int StartPage
        {
            get => _startPage;
            set { SetProperty(ref _startPage, value); }
        }

        public int EndPage
        {
            get => _endPage;
            set { SetProperty(ref _endPage, value); }
        }

        public int NumPages
        {
            get => _numPages;
            set { SetProperty(ref _numPages, value); }
        }

        public bool ShouldExportAsSeparatePdfs
        {
            get => _shouldExportAsSeparatePdfs;
            set { SetProperty(ref _shouldExportAsSeparatePdfs, value); }
        }

        public bool ShouldExportRawCharts
        {
            get => _shouldExportRawCharts;
            set { SetProperty(ref _shouldExportRawCharts, value); }
        }

        public bool ShouldExportNotes
        {
            get => _shouldExportNotes;
            set { SetProperty(ref _shouldExportNotes, value); }
        }

        //MARK: Public Methods

        public IEnumerable<int> GetSelectedPageIndicies()
        {
            // StartPage and EndPage are 1-based and inclusive, kept within the pages there are. For
            // example, pages 2 to 10 of 4 give 1,2,3.
            var start = Math.Max(StartPage, 1) - 1;
            // The count is clamped at zero, so a start past the end gives no pages. For example,
            // StartPage 6 and EndPage 3 give Range(5, 0).
            return Enumerable.Range(start, Math.Max(Math.Min(EndPage, NumPages) - start, 0));
        }

        public string GetExportPath(string extension)
        {
            // The extension is appended as given, so it must carry its dot: "Trial" with ".pdf"
            // gives "Trial.pdf".
            string fileName = FileNameField.FileNameWithoutExtension + extension;
            return Path.Combine(FileDirectoryField.DirectoryPath, fileName);
        }

        //MARK: Private Methods

        private void OnFileNameErrorsChanged(object? sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            // Re-raised under FileNameField, so the error for that name is the one
            // ValidateProperty derives from the child's HasErrors.
            RaiseErrorsChanged(nameof(FileNameField));
        }

        private void OnFileDirectoryErrorsChanged(object? sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            RaiseErrorsChanged(nameof(FileDirectoryField));
        }

        protected override string ValidateProperty(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(FileNameField):
                    // An empty string means no error, and a single resource message stands for all
                    // of a field's errors.
                    return FileNameField.HasErrors ? Resources.FileNameFieldHasErrors : string.Empty;
                case nameof(FileDirectoryField):
                    return FileDirectoryField.HasErrors ? Resources.FileDirectoryFieldHasErrors : string.Empty;
                default:
                    return string.Empty;
            }
        }

        public void SaveExportPath()
        {
            var settingsManager = MasterBridge.Instance.SettingsManager;
            // Settings are written and saved only when the chosen folder differs from the stored
            // one, by exact string comparison.
            if (FileDirectoryField.DirectoryPath != settingsManager.Settings.ExportDefaultFolderPath)
            {
                settingsManager.Settings.ExportDefaultFolderPath = FileDirectoryField.DirectoryPath;
                settingsManager.SaveSettings();
            }
        }

    }
}
