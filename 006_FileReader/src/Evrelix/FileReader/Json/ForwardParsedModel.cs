namespace Evrelix.FileReader.Json
{
    /// <inheritdoc/>
    public class ForwardParsedModel<T> : IForwardParsedModel<T>
    {
        /// <inheritdoc/>
        public T Value { get; init; }

        /// <inheritdoc/>
        public bool CurrentVersion { get; init; }
    }
}
