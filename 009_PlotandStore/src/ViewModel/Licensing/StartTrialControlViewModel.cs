/*
 * Drives the trial sign-up panel, which collects first name, last name and email. The start-trial
 * command stays disabled until all three are non-empty. Running it awaits the license manager's
 * trial activation with the loading dots shown, then displays the manager's
 * ActivationExceptionMessage in ErrorText. Unlike the login and offline panels, nothing here asks
 * the parent to switch windows after activation.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Licensing.Abstract;
using System;
using System.Windows;
using System.Windows.Input;

namespace Plot_and_Store.ViewModel.Licensing
{
    internal class StartTrialControlViewModel : BaseLoginControlViewModel
    {
        private readonly DelegateCommand _startTrialCommand;
        private readonly DelegateCommand _showUserLoginCommand;
        private readonly DelegateCommand _requestNavigateCommand;

        private string _email;
        private string _errorText;
        private string _first;
        private string _last;
        private bool _canStartTrial;

        public string First
        {
            get { return _first; }
            set 
            {
                _first = value;
                SetProperty(ref _first, value);

                // In the constructor First is set while _last and _email are still null, and the
                // empty _first short-circuits the check. Last and Email are set to empty right
                // after, so every later call finds three non-null fields.
                if (_first.Length > 0 && _last.Length > 0 && _email.Length > 0)
                    CanStartTrial = true;
                else
                    CanStartTrial = false;
            }
        }

        public string Last
        {
            get { return _last; }
            set 
            {
                _last = value;
                SetProperty(ref _last, value);
                if (_first.Length > 0 && _last.Length > 0 && _email.Length > 0)
                    CanStartTrial = true;
                else
                    CanStartTrial = false;
            }
        }

        public string Email
        {
            get { return _email; }
            set 
            {
                SetProperty(ref _email, value);
                // Example: with First and Last already filled, typing any email enables the
                // command.
                if (_email.Length > 0 && _first.Length > 0 && _last.Length > 0)
                    CanStartTrial = true;
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set { SetProperty(ref _errorText, value); }
        }

        public bool CanStartTrial
        {
            get { return _canStartTrial; }
            set 
            {
                SetProperty(ref _canStartTrial, value);
                // Raises CanExecuteChanged on the start-trial command so bound controls re-query
                // CanStartTrialCheck.
                _startTrialCommand.InvokeCanExecuteChanged();
            }
        }

        public StartTrialControlViewModel(EvrelixLicenseManager lm, UserLoginWindowViewModel pvm)
            : base(lm, pvm)
        {
            // Created before CanStartTrial is first assigned, since its setter calls
            // _startTrialCommand.
            _startTrialCommand = new DelegateCommand(StartTrial, CanStartTrialCheck);
            _showUserLoginCommand = new DelegateCommand(ShowUserLogin);
            _requestNavigateCommand = new DelegateCommand(RequestNavigate);

            CanStartTrial = false;

            First = "";
            Last = "";
            Email = "";
        }

        public ICommand StartTrialCommand => _startTrialCommand;
        public ICommand ShowUserLoginCommand => _showUserLoginCommand;
        public ICommand RequestNavigateCommand => _requestNavigateCommand;

        private bool CanStartTrialCheck(object commandParamter)
        {
            return CanStartTrial;
        }

        /// <summary>
        /// Being async void, the command handler returns to its caller at the await. IsLoading
        /// stays true until ActivateTrialLicense completes, and ErrorText then shows whatever
        /// message the manager holds.
        /// </summary>
        private async void StartTrial(object commandParameter)
        {
            ErrorText = "";
            IsLoading = true;

            await _licenseManager.ActivateTrialLicense(Email, First, Last);

            IsLoading = false;
            ErrorText = _licenseManager.ActivationExceptionMessage;
        }

        private void ShowUserLogin(object commandParameter)
        {
            _parentVM.ShowLogin();
        }

        private void RequestNavigate(object commandParameter)
        {
            System.Diagnostics.Process.Start("explorer", "http://www.vendor.example/activation");
        }
    }
}
