/*
 * Builds the text of a license expiry warning and a command that opens the matching web page. The
 * constructor sets the day count and trial flag first because GenerateWarningText reads both. That
 * method also picks the link text as a side effect, and the navigate command later opens that
 * link.
 */
using System.Diagnostics;
using System.Windows.Input;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;

namespace Plot_and_Store.ViewModel;

public class LicenseWarningWindowViewModel : PropertyChangedBase
{
    private readonly DelegateCommand _requestNavigateCommand;
    private          int             _daysRemaining;
    private          bool            _isTrial;
    private          string          _warningText;
    private          string          _evrelixWebsiteLinkText;

    public int DaysRemaining
    {
        get => _daysRemaining;
        set => SetProperty(ref _daysRemaining, value);
    }

    public string WarningText
    {
        get => _warningText;
        set => SetProperty(ref _warningText, value);
    }

    public bool IsTrial
    {
        get => _isTrial;
        set => SetProperty(ref _isTrial, value);
    }

    public string EvrelixWebsiteLinkText
    {
        get => _evrelixWebsiteLinkText;
        set => SetProperty(ref _evrelixWebsiteLinkText, value);
    }

    public LicenseWarningWindowViewModel(int daysRemaining, bool isTrial)
    {
        DaysRemaining   =  daysRemaining;
        IsTrial         =  isTrial;
        // This must follow the DaysRemaining and IsTrial assignments, since both the text and the
        // link depend on them.
        WarningText     =  GenerateWarningText();
        _requestNavigateCommand = new DelegateCommand(RequestNavigate);
    }

    public ICommand RequestNavigateCommand => _requestNavigateCommand;

    private string GenerateWarningText()
    {
        var trialString =
            Properties.Resources.YourTrialLicenseForTrignoDiscoverIsSetToExpireIn0DaySPleaseVisitOurWebsiteToUpgradeYourLicenseOrSpeakWithYourInstitutionSLicenseManager;
        var deviceString =
            Properties.Resources.YourLicenseForTrignoDiscoverIsSetToExpireIn0DaySPleaseVisitOurWebsiteOrContactTheEvrelixSalesTeamToPurchaseANewLicense;

        // Trial and non-trial licenses point to different pages, so the link is chosen here
        // together with the text.
        EvrelixWebsiteLinkText = IsTrial ? "vendor.example/activation" : "vendor.example/contact";
        // The chosen resource string takes the day count as its {0} argument, so a count of 5
        // fills in "5".
        return string.Format(IsTrial ? trialString : deviceString,
                             DaysRemaining);
    }

    private void RequestNavigate(object commandParameter)
    {
        Process.Start("explorer", "http://www." + EvrelixWebsiteLinkText);
    }
}
