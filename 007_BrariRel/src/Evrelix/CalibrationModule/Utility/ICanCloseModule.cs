using System;
using Evrelix.CalibrationModule.Utility.EventArguments;

namespace Evrelix.CalibrationModule.Utility
{
    /// <summary>
    /// Used by IContent (IDialogContent) to trigger dialog close when approved by user through IDialogContent
    /// </summary>
    internal interface ICanCloseModule
    {
        /// <summary>
        /// Triggered when dialog is ready to be closed after receiving approval from user, through IDialogContent
        /// </summary>
        public event EventHandler<CloseModuleEventArgs> CloseModule;
    }
}
