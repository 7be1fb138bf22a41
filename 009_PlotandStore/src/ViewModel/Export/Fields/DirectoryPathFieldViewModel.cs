/*
 * Edits a directory path for export, letting the user type it or pick it through a folder browser,
 * and reports an error while the path is empty.
 */
using System.Windows.Forms;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Properties;

namespace Plot_and_Store.ViewModel.Export.Fields
{
    public class DirectoryPathFieldViewModel : ValidateUserInputBase
    {
        public DirectoryPathFieldViewModel( string directoryPath )
        {
            DirectoryPath = directoryPath;
            BrowseDirectoryCommand = new DelegateCommand( OnBrowseDirectory );

            SetProperty( ref _directoryPath, directoryPath );
        }

        private string _directoryPath;
        public string DirectoryPath
        {
            get => _directoryPath;
            set => SetProperty( ref _directoryPath, value );
        }

        public ICommand BrowseDirectoryCommand { get; }
        /// <summary>
        /// The browser opens at the current path, and only a confirmed OK replaces it; cancelling
        /// keeps the old value.
        /// </summary>
        private void OnBrowseDirectory(object obj)
        {
            var dialog = new FolderBrowserDialog
            {
                SelectedPath = DirectoryPath
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                DirectoryPath = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Only DirectoryPath is checked. Null or empty gives the message, and any other text
        /// passes with an empty string, even a path that does not exist.
        /// </summary>
        protected override string ValidateProperty( string propertyName )
        {
            if ( propertyName == nameof( DirectoryPath ) )
            {
                if ( string.IsNullOrEmpty( DirectoryPath ) )
                {
                    return Resources.ThisPathCannotBeEmpty;
                }
            }

            return "";
        }
    }
}
