using System;

namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    /// <summary>
    /// Custom event arguments that are used when the handshake for pairing has completed.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    internal class PairingCompleteEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// False when the pairing handshake finished without success.
        /// </summary>
        public PairingCompleteEventArgs(bool wasSuccess)
        {
            WasSuccess = wasSuccess;
        }

        #endregion

        #region Properties

        public bool WasSuccess { get; }

        #endregion
    }
}
