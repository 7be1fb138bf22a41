namespace IxdaVik.Enums
{
    /// <summary>
    /// Possible buttons to make visible in a MessageBox window.
    /// </summary>
    public enum MessageBoxType
    {
        /// <summary>
        /// The two confirmation types differ only in whether Cancel is offered.
        /// </summary>
        ConfirmationWithYesNo,
        ConfirmationWithYesNoCancel,
        Information,
        Error,
        Warning
    }
}
