namespace BrariRel.Utility.Enums
{
    /// <summary>
    /// The members have no explicit values, so inserting a new one shifts the values of the ones
    /// after it.
    /// </summary>
    internal enum StreamingState
    {
        Stopped,
        Startup,
        Streaming,
        Cancelled,
    }
}
