/*
 * Shared base for the login-window panels: it holds the license manager and the parent window view
 * model that the panels call into. It also turns the IsLoading flag into a visibility value the
 * view binds for its loading dots.
 */
using IxdaVik.BaseClasses;
using System.Windows;

namespace Plot_and_Store.ViewModel.Licensing.Abstract
{
    public class BaseLoginControlViewModel : PropertyChangedBase
    {
        private bool _isLoading;
        private Visibility _loadingVisibility;

        protected Utility.EvrelixLicenseManager _licenseManager;
        protected UserLoginWindowViewModel _parentVM;

        public BaseLoginControlViewModel(Utility.EvrelixLicenseManager lm, UserLoginWindowViewModel pvm)
        {
            _licenseManager = lm;
            _parentVM = pvm;
            IsLoading = false;
        }

        public Visibility LoadingDotsVisibility
        {
            get => _loadingVisibility;
            set
            {
                SetProperty(ref _loadingVisibility, value);
                RaisePropertyChanged(nameof(LoadingDotsVisibility));
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set 
            { 
                _isLoading = value;
                // Hidden, not Collapsed, so the dots keep their layout space while invisible.
                LoadingDotsVisibility = _isLoading ? Visibility.Visible : Visibility.Hidden;
            }
        }
    }
}
