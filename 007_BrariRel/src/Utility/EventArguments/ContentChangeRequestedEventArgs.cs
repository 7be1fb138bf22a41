/*
 * Event data holding a function that maps the current content to its replacement. The raiser
 * decides the new content, and the handler supplies the current one.
 */
using System;
using IxdaVik.MVVM;

namespace BrariRel.Utility.EventArguments
{
    class ContentChangeRequestedEventArgs : EventArgs
    {
        private readonly Func<IContent, IContent> _getNewContent;

        public ContentChangeRequestedEventArgs(Func<IContent, IContent> getNewContent)
        {
            _getNewContent = getNewContent;
        }

        public IContent GetNewContent(IContent currentContent)
        {
            return _getNewContent(currentContent);
        }
    }

}
