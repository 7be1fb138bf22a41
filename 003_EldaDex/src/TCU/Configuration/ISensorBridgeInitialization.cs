/*
 * Collects RfBridge and LinkBridge objects, as passed to SetupBridges on IControlUtilityBridge.
 */
using EldaDex.TCU.TrignoLink;
using EldaDex.TCU.TrignoRf;

namespace EldaDex.TCU.Configuration;

public interface ISensorBridgeInitialization
{
    void AddRfBridge(RfBridge bridge);
    void AddLinkBridge(LinkBridge bridge);
}
