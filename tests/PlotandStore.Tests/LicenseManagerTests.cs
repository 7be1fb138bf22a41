using Plot_and_Store.Utility;

namespace PlotandStore.Tests;

/// <summary>
/// With no licence server to reach, nothing passes the licence check and every activation reports
/// why.
/// </summary>
public class LicenseManagerTests
{
    [Fact]
    public async Task ActivationsFailAndReportTheMessage()
    {
        var manager = new EvrelixLicenseManager();
        Assert.False(manager.LicenseValidated);
        Assert.False(manager.IsTrialLicense());

        Assert.False(await manager.ActivateLicense("user@example.com", "password"));
        Assert.NotEmpty(manager.ActivationExceptionMessage);
        Assert.False(manager.LicenseValidated);

        await manager.ActivateTrialLicense("user@example.com", "First", "Last");
        Assert.False(manager.LicenseValidated);

        Assert.False(manager.ActivateOffline(Path.Combine(Path.GetTempPath(), "activation.lic")));
        Assert.NotEmpty(manager.ActivationExceptionMessage);
    }
}
