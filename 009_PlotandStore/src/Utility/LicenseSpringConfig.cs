/*
 * Builds the LicenseSpring client configuration from the class's API, shared and product keys,
 * taking the application name and version from the executing assembly's metadata. The constructor
 * builds one configuration and stores it in a public field, and CreateConfiguration returns a new
 * one on each call.
 */
using LicenseSpring;

namespace Plot_and_Store.Utility;
class LicenseSpringConfig
{
    public Configuration _licenseSpringConfiguration;
    private static readonly string ApiKey = "YOUR_API_KEY";
    private static readonly string SharedKey = "YOUR_SHARED_KEY";
    private static readonly string ProductCode = "YOUR_PRODUCT_CODE";

    public LicenseSpringConfig()
    {
        _licenseSpringConfiguration = CreateConfiguration();
    }

    public Configuration CreateConfiguration()
    {
        return CreateConfig(SharedKey);
    }

    private static Configuration CreateConfig(string configKey)
    {
        return new Configuration(
            apiKey: ApiKey, //API key
            sharedKey: configKey, //Shared key
            productCode: ProductCode, //Product code
            appName: System.Reflection.Assembly.GetExecutingAssembly().GetName().Name!.ToString(), //Application name
            appVersion: System.Reflection.Assembly.GetExecutingAssembly().GetName().Version!.ToString(), //Application version
            extendedOptions: CreateExtendedOptions()
            );
    }

    private static ExtendedOptions CreateExtendedOptions()
    {
        // Licensing computes the device identity with the DiskAndVolume algorithm.
        return new ExtendedOptions
        () { LicenseFilePath = "", DeviceIdAlgorithm = DeviceIDAlgorithm.DiskAndVolume };
    }
}
