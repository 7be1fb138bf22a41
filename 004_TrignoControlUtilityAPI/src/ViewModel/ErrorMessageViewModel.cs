/*
 * Holds the fixed text of one error message and whether it is still shown. The text is set once in
 * the constructor. CloseMessageCommand is the only way IsOpen changes: it sets IsOpen to false,
 * which raises PropertyChanged once. Reads and writes of IsOpen take a lock, and the notification
 * is raised after the lock is released.
 */
using IxdaVik.Commands;
using System.ComponentModel;
using System.Windows.Input;

namespace TrignoControlUtility_API.ViewModel
{
    public class ErrorMessageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly DelegateCommand _closeMessageCommand;
        /// <summary>
        /// Guards _isOpen only and is never used for anything else.
        /// </summary>
        private readonly object _isOpenLock = new();
        /// <summary>
        /// Starts true, so a new message shows until it is closed, and nothing in this class sets
        /// it back to true.
        /// </summary>
        private bool _isOpen = true;

        public ErrorMessageViewModel(string title, string errorHeader, string errorMessage)
        {
            Title = title;
            ErrorHeader = errorHeader;
            ErrorMessage = errorMessage;

            _closeMessageCommand = new DelegateCommand(OnCloseMessage);
        }

        public bool IsOpen
        {
            get
            {
                lock (_isOpenLock)
                {
                    return _isOpen;
                }
            }
            private set
            {
                // The compare and the assignment happen inside the lock, so if two closes race,
                // only one of them sees a change and raises the event.
                bool changed = false;
                lock (_isOpenLock)
                {
                    if (_isOpen != value)
                    {
                        _isOpen = value;
                        changed = true;
                    }
                }
                // The event is raised outside the lock, so handlers never run while the lock is
                // held.
                if (changed)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsOpen)));
                }
            }
        }

        public string Title { get; }

        public string ErrorHeader { get; }

        public string ErrorMessage { get; }

        public ICommand CloseMessageCommand => _closeMessageCommand;

        /// <summary>
        /// The command parameter is ignored. A second close finds IsOpen already false and raises
        /// nothing.
        /// </summary>
        private void OnCloseMessage(object obj)
        {
            IsOpen = false;
        }

    }
}
