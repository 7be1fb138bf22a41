/*
 * Wraps one LicenseSpring LicenseManager and the License it last returned. The constructor takes
 * the SDK's current license. Each activation path replaces that license through Activate, which
 * records the SDK's error message instead of throwing. Online activations run on a worker thread
 * through Task.Run, while offline activation and saving a request file run on the caller's thread.
 * While no license is held, the query methods answer false, an empty string, or the current time.
 */
using LicenseSpring;
using System;
using System.Threading.Tasks;

namespace Plot_and_Store.Utility;

/// <summary>
/// The program's licence manager over the LicenseSpring SDK, configured through LicenseSpringConfig.
/// It keeps the licence the SDK holds and the message of the last failed activation.
/// </summary>
public class EvrelixLicenseManager
{
    /// <summary>
    /// Lazy builds the shared instance on the first read of Instance, and its default mode makes
    /// that creation thread-safe.
    /// </summary>
    private static readonly Lazy<EvrelixLicenseManager> _instance = new(() => new EvrelixLicenseManager());
    public static EvrelixLicenseManager Instance => _instance.Value;

    private readonly LicenseManager _licenseManager;
    private License _license;

    public EvrelixLicenseManager()
    {
        _licenseManager = new LicenseManager(new LicenseSpringConfig()._licenseSpringConfiguration);
        _license = _licenseManager.CurrentLicense();
    }

    public string ActivationExceptionMessage { get; private set; } = "";

    public bool LicenseValidated => _license != null && _license.IsValid();

    public string HardwareID => _licenseManager.DeviceId;

    public Task<bool> ActivateLicense(string email, string password)
    {
        return Task.Run(() => Activate(() => _licenseManager.ActivateLicense(email, password)));
    }

    public Task ActivateTrialLicense(string email, string firstName, string lastName)
    {
        return Task.Run(() => Activate(() => _licenseManager.ActivateTrialLicense(email, firstName, lastName)));
    }

    public void SaveActivationRequestFile(string email, string password, string path)
    {
        try
        {
            _licenseManager.SaveOfflineActivationRequest(email, password, path);
            ActivationExceptionMessage = "";
        }
        catch (LicenseSpringException e)
        {
            ActivationExceptionMessage = e.Message;
        }
    }

    public bool ActivateOffline(string path)
    {
        return Activate(() => _licenseManager.ActivateOffline(path));
    }

    public bool IsTrialLicense() => _license != null && _license.IsTrial;

    public bool IsPerpetualLicense() => _license != null && _license.IsPerpetual;

    public string GetUserEmail() => _license?.UserEmail ?? "";

    public string GetLicenseType() => _license?.LicenseType ?? "";

    public DateTime GetLicenseExpirationDate() => _license?.ExpiryDate ?? DateTime.Now;

    /// <summary>
    /// Only LicenseSpringException is caught. Any other exception reaches the caller, or the
    /// returned task for the online paths.
    /// </summary>
    private bool Activate(Func<License> activate)
    {
        try
        {
            _license = activate();
            ActivationExceptionMessage = "";
            // A returned license counts as activated only if IsValid accepts it. A result of false
            // with an empty message therefore means the license came back null or invalid rather
            // than failing with an error.
            return LicenseValidated;
        }
        catch (LicenseSpringException e)
        {
            ActivationExceptionMessage = e.Message;
            return false;
        }
    }
}
