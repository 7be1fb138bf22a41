using System.Windows.Input;

namespace TrignoControlUtility_API.ViewModel
{
    /// <summary>
    /// ITCUActionKeyBinding defines a class that can provide bound keys for TCU commands
    /// The idea is that the <see cref="TrignoControlUtility_API.Model.TCUKeyBindingModel"/> will use
    /// this interface because it has a lifetime of the application, and all the child VMs can easily be
    /// disposed and recreated when they are needed without having a loss of data.
    /// </summary>
    public interface ITCUActionKeyBinding
    {   
        /// <summary>
        /// This represents the string representation of the key inputs bound to the command 
        /// that will be displayed in the UI
        /// </summary>
        string? BoundKeyRepresentation { get; }

        /// <summary>
        /// Null means no key is bound to the command. BoundKeyRepresentation is the text for
        /// display, and this is the key itself, so a consumer matching input should use this.
        /// </summary>
        public Key? BoundKey { get; }
    }
}
