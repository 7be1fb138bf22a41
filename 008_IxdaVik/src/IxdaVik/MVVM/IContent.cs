using System;
using System.Threading.Tasks;

using IxdaVik.MVVM.EventArguments;

namespace IxdaVik.MVVM
{
    /// <summary>
    /// A view model that IContentManager can show. It raises CloseView to ask to be closed and
    /// reports through CanCloseViewAsync whether leaving is allowed.
    /// </summary>
    public interface IContent
    {
        /// <summary>
        /// An event to be emitted from a view model requesting it be closed.
        /// </summary>
        event EventHandler<CloseViewEventArgs>? CloseView;

        /// <summary>
        /// A method to be called when trying to navigate away from a page on the IContentManager object,
        /// used to determine whether a page such as the Settings page can be exited nicely.
        /// </summary>
        /// <returns>True or false as a task.</returns>
        Task<bool> CanCloseViewAsync();

        /// <summary>
        /// A method to be called when navigating to a view model during execution; used to
        /// start a view model's timer.
        /// </summary>
        void OnLoaded();
    }
}
