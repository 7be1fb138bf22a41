using System.Windows;
using System.ComponentModel;
using System.Windows.Data;

namespace IxdaVik.Converters.DynamicResourceBinding
{
    /// <summary>
    /// A class that allows binding to a value in the visual tree.
    /// <br/>
    /// Can be instantiated and updated at a convenient time.
    /// <br/>
    /// For usage see: https://stackoverflow.com/a/6246857
    /// </summary>
    public class BindingTrigger : INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// The Binding reads this instance's Value, which is never set and stays null. Only its
        /// change notification matters.
        /// </summary>
        public BindingTrigger()
        {
            Binding = new Binding
            {
                Source = this,
                Path = new PropertyPath(nameof(Value)),
            };
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        #region Fields

        public Binding Binding { get; }

        /// <summary>
        /// Raising the change for Value makes every target of Binding re-evaluate, for example
        /// re-running a MultiBinding converter.
        /// </summary>
        public void Refresh()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }

        public object? Value { get; }

        #endregion
    }
}
