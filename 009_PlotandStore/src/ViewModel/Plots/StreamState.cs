/*
 * Names the stream states; Idle is the default zero value.
 */
namespace Plot_and_Store.ViewModel.Plots
{
    internal enum StreamState
    {
        Idle,
        InitializingStream,
        StartingStream,
        Streaming,
        StoppingStream
    }
}
