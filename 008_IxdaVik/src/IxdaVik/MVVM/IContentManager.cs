namespace IxdaVik.MVVM
{
    /// <summary>
    /// Switches the displayed page: ShowMainView returns to the landing page, and ShowContent
    /// displays the given view model instead.
    /// </summary>
    public interface IContentManager
    {
        /// <summary>
        /// A method to be called from some view model whose view model's
        /// emitted a CloseView event, signifying we should return to the landing page.
        /// </summary>
        void ShowMainView();

        /// <summary>
        /// A method to call from a view model in the "Overlay" folder, where certain popup view models
        /// require the user to exit or resolve it in order to return to the Landing page.
        /// </summary>
        /// <param name="content">A view model inheriting from IContent.</param>
        void ShowContent(IContent content);
    }
}
