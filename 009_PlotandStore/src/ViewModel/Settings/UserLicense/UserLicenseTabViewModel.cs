/*
 * Builds a fixed list of read-only license fields once, in the constructor, from a freshly created
 * license manager, and offers a command that opens the license login page through explorer. The
 * fields never change afterward and Load and Unload do nothing, so the tab shows the license as it
 * stood when the tab was constructed.
 */
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using Plot_and_Store.Utility;
using Plot_and_Store.Properties;
using Plot_and_Store.ViewModel.Settings.Fields;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.Settings.UserLicense;

// The user license tab contains the license info of the requesting user
public class UserLicenseTabViewModel : PropertyChangedBase, ISettingsTab
{
    public string TabName { get; } = Resources.UserLicense;

    public event EventHandler<OverlayCloseRequestedEventArgs>? CloseRequested;

    public UserLicenseTabViewModel()
    {
        var licenseManager = new EvrelixLicenseManager();

        List<ReadOnlyFieldViewModel> fields = [
            new(Resources.LicenseStatus, GetLicenseStatusText(licenseManager), false),
            new(Resources.UserEmail, licenseManager.GetUserEmail(), false),
            new(Resources.LicenseType, licenseManager.GetLicenseType(), false),
        ];

        // Perpetual licenses skip the expiry and remaining-time fields, so the hardware ID follows
        // the license type directly.
        if (!licenseManager.IsPerpetualLicense())
        {
            var expirationDate = licenseManager.GetLicenseExpirationDate();
            // Subtracting gives a TimeSpan whose components fill the message: 2 days, 5 hours and
            // 30 minutes left yields Days 2, Hours 5, Minutes 30, and once past expiry the
            // components turn negative.
            var remainingTime = expirationDate - DateTime.Now;

            var timeMessage = string.Format(Resources._0Days1Hours2Minutes, remainingTime.Days, remainingTime.Hours, remainingTime.Minutes);

            fields.Add(new(Resources.ExpirationDate, expirationDate.ToString(), false));
            fields.Add(new(Resources.TimeRemainingField, timeMessage, false));
        }

        fields.Add(new(Resources.HardwareID, licenseManager.HardwareID, true));

        Fields = fields;

        RequestNavigateCommand = new DelegateCommand(RequestNavigate);
    }

    public string Title { get; }

    // The read only fields to show the user
    public IEnumerable<ReadOnlyFieldViewModel> Fields { get; }

    // Command to activate the hyperlink
    public ICommand RequestNavigateCommand { get; }

    // Opens the browser to the user management website
    private void RequestNavigate(object commandParameter)
    {
        Process.Start("explorer", "https://users.licensespring.com/login");
    }

    // Generates the string representation of the License Status
    private static string GetLicenseStatusText(EvrelixLicenseManager licenseManager)
    {
        // Validation is checked first, so an unvalidated trial still reports not licensed; only a
        // validated license is split into full or trial.
        if (!licenseManager.LicenseValidated)
        {
            return Resources.NotLicensed;
        }

        if (!licenseManager.IsTrialLicense())
        {
            return Resources.FullLicense;
        }

        return Resources.TrialLicense;
    }

    public void Load()
    {
    }

    public void Unload()
    {
    }
}
