/*
 * Holds an arbitrary object in a single dependency property, Value, on a Freezable subclass, so
 * the object can be set through a binding or the constructor and read back by other bindings.
 * Value defaults to null.
 */
using System.Windows;

namespace IxdaVik.Converters.DynamicResourceBinding
{
    /// <summary>
    /// A proxy class that allows binding to a value in the visual tree.
    /// <br/>
    /// For usage see: https://stackoverflow.com/questions/1068023/wpf-binding-hidden-columns-to-a-datagrid
    /// </summary>
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        public BindingProxy()
        {
        }

        public BindingProxy(object value)
        {
            this.Value = value;
        }


        /// <summary>
        /// Freezable requires this override so WPF can create blank instances when it clones or
        /// freezes the object; the copy is built with the parameterless constructor.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        #region Static Fields

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(BindingProxy), new FrameworkPropertyMetadata(null));

        #endregion

        #region Fields

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion
    }
}
