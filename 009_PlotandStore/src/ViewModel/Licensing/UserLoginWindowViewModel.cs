/*
 * Hosts the login window's three panels and swaps which one is shown through UserControlContent,
 * which the view binds. All panels share the singleton license manager. They call back into this
 * view model to switch panels or, after a successful activation, to run the show-main-window and
 * close-this-window actions passed in by the creator.
 */
using IxdaVik.BaseClasses;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel.Licensing.Abstract;
using System;

namespace Plot_and_Store.ViewModel.Licensing
{
    public class UserLoginWindowViewModel : PropertyChangedBase
    {
        private UserLoginControlViewModel _loginControl;
        private StartTrialControlViewModel _startTrialControl;
        private OfflineActivationControlViewModel _offlineActivationControl;
        private BaseLoginControlViewModel _userControlContent;
        private EvrelixLicenseManager _licenseManager;

        private readonly Action _showMainWindow;
        private readonly Action _closeThisWindow;

        public BaseLoginControlViewModel UserControlContent
        {
            get { return _userControlContent; }
            set { SetProperty(ref _userControlContent, value); }
        }

        public UserLoginWindowViewModel(Action showMainWindow, Action closeThisWindow)
        {
            _licenseManager = EvrelixLicenseManager.Instance;
            // Each panel is created once and kept, so values typed into one survive switching to
            // another and back.
            _loginControl = new UserLoginControlViewModel(_licenseManager, this);
            _startTrialControl = new StartTrialControlViewModel(_licenseManager, this);
            _offlineActivationControl = new OfflineActivationControlViewModel(_licenseManager, this);
            ShowLogin();

            _showMainWindow = showMainWindow;
            _closeThisWindow = closeThisWindow;
        }

        public void ShowStartTrial()
        {
            _startTrialControl.Email = _loginControl.Email;
            UserControlContent = _startTrialControl;
        }

        public void ShowLogin()
        {
            UserControlContent = _loginControl;
        }

        public void ShowOfflineActivation()
        {
            // Email is copied before Password. The offline Email setter reads _password, which
            // that panel's constructor has already set to empty.
            _offlineActivationControl.Email = _loginControl.Email;
            _offlineActivationControl.Password = _loginControl.Password;
            UserControlContent = _offlineActivationControl;
        }

        public void ActivateCollectionTab(object commandParameter)
        {
            _showMainWindow();
            _closeThisWindow();
        }
    }
}
