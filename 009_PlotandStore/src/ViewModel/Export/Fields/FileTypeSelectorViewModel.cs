/*
 * Offers the export file types as display strings and requires one to be chosen. The list is fixed
 * at construction from the application language: CSV, then CSV Excel unless the language is
 * Korean, then C3D, HPF and EVRELIX.
 */
using System.Collections.Generic;
using Castle.Core.Internal;
using EldaDex.Settings;
using EldaDex.Settings.Enums;
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Export.Fields
{
    public class FileTypeSelectorViewModel : ValidateUserInputBase
    {
        public FileTypeSelectorViewModel()
        {
            _allExportTypes.Add( "CSV (*.CSV)" );

            if (SettingsUtility.GetApplicationLanguage() != Language.KOREAN)
            {
                _allExportTypes.Add( "CSV Excel (*.CSV)" );
            }

            _allExportTypes.Add( "C3D (*.C3D)" );
            _allExportTypes.Add( "HPF (*.HPF)" );
            _allExportTypes.Add( "EVRELIX (*.EVRELIX)" );
            // Starts with no type chosen, so HasFileType is false and validation reports
            // SelectAFileType until the user picks one.
            FileType = "";
        }

        /// <summary>
        /// Empty or null means no type is chosen.
        /// </summary>
        public bool HasFileType => !string.IsNullOrEmpty(FileType);

        private readonly List< string > _allExportTypes = new List< string >();
        public List< string > AllExportTypes => _allExportTypes;

        protected override string ValidateProperty( string propertyName )
        {
            if ( propertyName == nameof( FileType ) )
            {
                if ( string.IsNullOrEmpty( FileType ) || string.IsNullOrWhiteSpace( FileType ) )
                {
                    return Resources.SelectAFileType;
                }
            }

            return "";
        }

        private string _selectedExportType = "";
        public string FileType
        {
            get => _selectedExportType;
            set
            {
                // HasFileType is derived from FileType, so its change is raised after every set.
                SetProperty( ref _selectedExportType, value );
                RaisePropertyChanged( nameof( HasFileType ) );
            }                
        }
    }
}
