/*
 * Holds the export file name without its extension and checks it unless trial names are used
 * instead. When several trials are exported, UseTrialNames starts true, so no name needs to be
 * typed.
 */
using IxdaVik.BaseClasses;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Export.Fields
{
    public class FileNameFieldViewModel : ValidateUserInputBase
    {
        public FileNameFieldViewModel( bool exportingMultiple )
        {
            FileNameWithoutExtension = "";
            _useTrialNames = exportingMultiple;
            ExportingMultiple = exportingMultiple;
        }

        private string _fileNameWithoutExtension;
        public string FileNameWithoutExtension
        {
            get => _fileNameWithoutExtension;
            set => SetProperty( ref _fileNameWithoutExtension, value );
        }

        private bool _useTrialNames = false;
        public bool UseTrialNames
        {
            get => _useTrialNames;
            set
            {
                SetProperty( ref _useTrialNames, value );
                // Raised so that anything bound to the file name is told again, because switching
                // trial names on or off changes whether the name counts as an error.
                RaisePropertyChanged( nameof( FileNameWithoutExtension ) );
            }                
        }

        public bool ExportingMultiple { get; }

        /// <summary>
        /// Checks run only while UseTrialNames is false. Null, empty or whitespace-only names fail
        /// first, then names rejected by _rules.IsValidFileName get a message listing the
        /// characters that are not allowed.
        /// </summary>
        protected override string ValidateProperty( string propertyName )
        {
            if ( propertyName == nameof( FileNameWithoutExtension ) )
            {
                if ( UseTrialNames )
                {
                    return "";
                }

                if ( string.IsNullOrEmpty( FileNameWithoutExtension ) || string.IsNullOrWhiteSpace( FileNameWithoutExtension ) )
                {
                    return Resources.FileNameCannotBeEmpty;
                }
                if ( !_rules.IsValidFileName( FileNameWithoutExtension ) )
                {
                    return Resources.FileNameCannotContainTheFollowingCharacters + " \", <, >, |, :, *, ?, \\, / ";
                }
            }

            return "";
        }
    }
}
