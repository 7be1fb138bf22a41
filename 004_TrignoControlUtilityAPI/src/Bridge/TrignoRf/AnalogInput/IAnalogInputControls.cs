/*
 * Builds analog input channel lists for a given enabled-channel setting, and saves or loads that
 * setting together with its channels.
 */
namespace TrignoControlUtility_API.Bridge.TrignoRf.AnalogInput
{
    public interface IAnalogInputControls
    {
        public IEnumerable<IAnalogInputChannel> GetAnalogInputChannels(EnabledAnalogInChannels enabledAnalogInChannels);
        public void SaveAnalogInputs();
        public (EnabledAnalogInChannels EnabledAnalogInChannels, IEnumerable<IAnalogInputChannel> Channels) LoadAnalogInputs();
    }
}
