// Stand-in for the LicenseSpring licensing SDK, which is not served here. It holds only the members
// that Plot_and_Store's licence manager calls. It reaches no licence server and always refuses:
// there is never a current licence, and every activation (online, trial or offline) fails with
// this stand-in's message.
using System;

namespace LicenseSpring
{
    public enum DeviceIDAlgorithm
    {
        DiskAndVolume,
    }

    public class ExtendedOptions
    {
        public string LicenseFilePath { get; set; }
        public DeviceIDAlgorithm DeviceIdAlgorithm { get; set; }
    }

    public class Configuration
    {
        public Configuration(string apiKey, string sharedKey, string productCode, string appName, string appVersion, ExtendedOptions extendedOptions) { }
    }

    public class LicenseSpringException : Exception
    {
        public LicenseSpringException(string message) : base(message) { }
    }

    public class License
    {
        public string UserEmail { get; }
        public string LicenseType { get; }
        public bool IsTrial { get; }
        public bool IsPerpetual { get; }
        public DateTime ExpiryDate { get; }
        public bool IsValid() => false;
    }

    public class LicenseManager
    {
        internal const string RefusalMessage = "Licensing is not available in this build: no licence server can be reached.";

        public LicenseManager(Configuration configuration) { }

        public string DeviceId => Environment.MachineName;

        public License CurrentLicense() => null;

        public License ActivateLicense(string email, string password) => throw new LicenseSpringException(RefusalMessage);

        public License ActivateTrialLicense(string email, string firstName, string lastName) => throw new LicenseSpringException(RefusalMessage);

        public void SaveOfflineActivationRequest(string email, string password, string path) => throw new LicenseSpringException(RefusalMessage);

        public License ActivateOffline(string path) => throw new LicenseSpringException(RefusalMessage);
    }
}
