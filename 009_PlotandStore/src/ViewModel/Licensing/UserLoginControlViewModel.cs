/*
 * Drives the online login panel: the login command is enabled only when email and password are
 * both non-empty, and running it awaits the license manager's ActivateLicense. On success the
 * parent window view model is asked to switch to the main window; on failure the manager's
 * ActivationExceptionMessage is shown. The other two commands ask the parent to swap in the trial
 * or offline panel, which copies the entered values across.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Model;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Licensing.Abstract;
using System;
using System.Windows;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Licensing
{
    internal class UserLoginControlViewModel : BaseLoginControlViewModel
    {
        private readonly DelegateCommand _loginCommand;
        private readonly DelegateCommand _showStartTrialCommand;
        private readonly DelegateCommand _showOfflineActivationCommand;

        /// <summary>
        /// Starting both at empty lets each setter read the other field's Length without a null
        /// check.
        /// </summary>
        private string _email = "";
        private string _password = "";
        private bool _canLogin;
        private string _errorText;

        public string Email
        {
            get { return _email; }
            set 
            { 
                SetProperty(ref _email, value);
                if(_email.Length > 0)
                {
                    // With an email but no password, CanLogin is left unchanged. The Password
                    // setter clears it whenever the password is empty, so it is already false in
                    // that case.
                    if(_password.Length > 0)
                        CanLogin = true;
                }
                else
                    CanLogin = false;
            }
        }

        public string Password
        {
            get { return _password; }
            set 
            { 
                SetProperty(ref _password, value);
                if (_email.Length > 0 && _password.Length > 0)
                    CanLogin = true;
				else
					CanLogin = false;
			}
        }

        public bool CanLogin
        {
            get { return _canLogin; }
            set 
            {               
                SetProperty(ref _canLogin, value);
                // Raises CanExecuteChanged so the bound login button re-queries CanLoginCheck.
                _loginCommand.InvokeCanExecuteChanged();
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set { SetProperty(ref _errorText, value); }
        }

        public UserLoginControlViewModel(EvrelixLicenseManager lm, UserLoginWindowViewModel pvm)
            : base(lm, pvm)
        {
            // The command must exist before CanLogin is assigned, since the setter calls it.
            _loginCommand = new DelegateCommand(OnLogin, CanLoginCheck);
            _showStartTrialCommand = new DelegateCommand(ShowStartTrial);
            _showOfflineActivationCommand = new DelegateCommand(ShowOfflineActivation);

            CanLogin = false;
        }

        public ICommand LoginCommand => _loginCommand;
        public ICommand ShowStartTrialCommand => _showStartTrialCommand;
        public ICommand ShowOfflineActivationCommand => _showOfflineActivationCommand;

        private bool CanLoginCheck(object commandParameter)
        {
            return CanLogin;
        }

        private async void OnLogin(object commandParameter)
        {
            ErrorText = "";
            IsLoading = true;

            var success = await _licenseManager.ActivateLicense(Email, Password);

            // Cleared before branching so the dots are gone whether the activation succeeded or
            // failed.
            IsLoading = false;
            if (success)
            {
                _parentVM.ActivateCollectionTab(commandParameter);
            }
            else
            {
                ErrorText = _licenseManager.ActivationExceptionMessage;
            }
        }

        private void ShowStartTrial(object commandParameter)
        {
            _parentVM.ShowStartTrial();
        }

        private void ShowOfflineActivation(object commandParameter)
        {
            _parentVM.ShowOfflineActivation();
        }
    }
}
