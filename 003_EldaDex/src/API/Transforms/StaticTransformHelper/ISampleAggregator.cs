/*
 * Takes samples one double at a time through ProcessSample.
 */
namespace EldaDex.API.Transforms.StaticTransformHelper;

public interface ISampleAggregator
{
    void ProcessSample(double sample);
}
