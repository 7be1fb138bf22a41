/*
 * Handler whose signature fits EventHandler<ComponentDataReadyEventArgs> for collected data.
 */
using SolmeLix.Events;

namespace EldaDex.Events.DataReady;
internal interface IHandleBridgeCollectionDataReady
{
    void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e);
}
