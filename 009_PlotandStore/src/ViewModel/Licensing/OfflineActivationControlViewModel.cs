/*
 * Drives the offline activation panel, where a license is activated through files instead of a
 * direct login. The user saves a request file built from email and password, then picks a .lic
 * response file. Each step shows the loading dots while its dialog is open and copies the license
 * manager's ActivationExceptionMessage into ErrorText. A successful activation asks the parent
 * window view model to run its show-main-window and close-window actions. The request command is
 * enabled through CanRequestFile, which the Email and Password setters set once both are
 * non-empty.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Licensing.Abstract;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Licensing
{
    internal class OfflineActivationControlViewModel : BaseLoginControlViewModel
    {
        private readonly DelegateCommand _getRequestFile;
        private readonly DelegateCommand _chooseActivationFile;
        private readonly DelegateCommand _requestNavigateCommand;
        private readonly DelegateCommand _showLoginCommand;

        private string _email;
        private string _password;
        private string _errorText;

        private bool _canRequestFile;

        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                // Both fields are read here, so both must be non-null. The constructor sets Email
                // first while _password is still null, and the empty email short-circuits the
                // check before _password is touched.
                if (_email.Length > 0 && _password.Length > 0)
                    CanRequestFile = true;
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                SetProperty(ref _email, value);
                if (_email.Length > 0 && _password.Length > 0)
                    CanRequestFile = true;
            }
        }

        public bool CanRequestFile
        {
            get { return _canRequestFile; }
            set 
            {
                SetProperty(ref _canRequestFile, value);
                // Raises CanExecuteChanged on the request command so the bound control re-queries
                // CanGetRequestFile.
                _getRequestFile.InvokeCanExecuteChanged();
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set { SetProperty(ref _errorText, value); }
        }

        public OfflineActivationControlViewModel(EvrelixLicenseManager lm, UserLoginWindowViewModel pvm)
            : base(lm, pvm)
        {
            // Commands must exist before the properties below are set, because the CanRequestFile
            // setter calls _getRequestFile.
            _chooseActivationFile = new DelegateCommand(ChooseOfflineActivationFile);
            _getRequestFile = new DelegateCommand(GetActivationRequestFile, CanGetRequestFile);
            _requestNavigateCommand = new DelegateCommand(RequestNavigate);
            _showLoginCommand = new DelegateCommand(ShowUserLogin);

            Email = "";
            Password = "";

            CanRequestFile = false;
        }

        public ICommand GetRequestFileCommand => _getRequestFile;
        public ICommand ChooseActivationFileCommand => _chooseActivationFile;
        public ICommand RequestNavigateCommand => _requestNavigateCommand;
        public ICommand ShowUserLoginCommand => _showLoginCommand;

        private void GetActivationRequestFile(object commandParameter)
        {
            ErrorText = "";
            IsLoading = true;

            // If the dialog is cancelled, nothing is saved, ErrorText stays empty and the loading
            // dots are hidden again.
            var dialog = new System.Windows.Forms.SaveFileDialog()
            {
                FileName = "ls_activation",
                DefaultExt = ".req",
                Title = Resources.SaveActivationRequestFile,
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _licenseManager.SaveActivationRequestFile(Email, Password, dialog.FileName);
                ErrorText = _licenseManager.ActivationExceptionMessage;
            }

            IsLoading = false;
        }

        private void ChooseOfflineActivationFile(object commandParameter)
        {
            IsLoading = true;

            var dialog = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "lic files (*lic)|*.lic",
                Multiselect = false,
                Title = Resources.ChooseActivationResponseFile,
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // ActivateOffline reports success as a bool. On success the parent switches
                // windows, and the manager's message is still copied into ErrorText either way.
                var result = _licenseManager.ActivateOffline(dialog.FileName);

                if (result)
                {
                    _parentVM.ActivateCollectionTab(commandParameter);
                }
                
                ErrorText = _licenseManager.ActivationExceptionMessage;

            }

            IsLoading = false;
        }

        private void RequestNavigate(object commandParameter)
        {
            // Starts explorer with a web address as its argument rather than opening the page
            // inside the application.
            System.Diagnostics.Process.Start("explorer", "https://offline.licensespring.com/");
        }

        private bool CanGetRequestFile(object commandParameter)
        {
            return CanRequestFile;
        }

        private void ShowUserLogin(object commandParameter)
        {
            _parentVM.ShowLogin();
        }
    }
}
