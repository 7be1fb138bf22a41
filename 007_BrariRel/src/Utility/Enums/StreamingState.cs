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
        /// <summary>
        /// The idle state once more, named for the behaviours that react to a stream being over.
        /// </summary>
        Ready = Stopped,
    }
}
