namespace IxdaVik.MVVM.Overlay
{
    /// <summary>
    /// Registers template sources used to locate the DataTemplate of a view
    /// from a view model.
    /// </summary>
    public interface IOverlayTemplateManager
    {
        /// <summary>
        /// Adds a source that is consulted when looking up the view template for a view model.
        /// </summary>
        void AddTemplateSource(ITemplateSource templateSource);
    }
}
