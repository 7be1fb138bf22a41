using System.Windows;

namespace IxdaVik.MVVM.Overlay
{
    /// <summary>
    /// One library of view templates. IsTemplateFor tells whether this source holds the view for a
    /// view model, and GetTemplate returns that view's DataTemplate.
    /// </summary>
    public interface ITemplateSource
    {
        /// <summary>
        /// Checks to see if the provided view models' corresponding view is located in the
        /// current template's source library and has access.
        /// </summary>
        /// <param name="item">The a reference to the view model being navigated to.</param>
        /// <returns>True or false depending on if the view model's corresponding view is accessible.</returns>
        bool IsTemplateFor(object item);

        /// <summary>
        /// Returns the data resource for the view bound to the provided
        /// view model.
        /// </summary>
        /// <param name="item">The view model to navigate to.</param>
        /// <returns>The data resource containing the view.</returns>
        DataTemplate GetTemplate(object item);
    }
}
