// Stand-in for the Microsoft.Xaml.Behaviors library (XAML behaviours), which is not served here.
// Written from the project's own callers: Interaction.Triggers with an EventTrigger attaches trigger
// actions to one element (AssociatedObject) from XAML and runs their Invoke when the event is raised;
// TargetedTriggerAction<T> acts on its Target. No caller puts a behaviour on an element, so
// Behavior<T> is only the base the project's behaviours derive from.
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/xaml/behaviors", "i")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Something that can be attached to one element.</summary>
    public interface IAttachedObject
    {
        void Attach(DependencyObject dependencyObject);
    }

    public abstract class Behavior<T> : Animatable where T : DependencyObject
    {
        protected T AssociatedObject { get; }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        protected DependencyObject AssociatedObject { get; private set; }

        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter) => Invoke(parameter);

        public void Attach(DependencyObject dependencyObject) => AssociatedObject = dependencyObject;

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>A trigger action that acts on the element it is attached to.</summary>
    public abstract class TargetedTriggerAction<T> : TriggerAction where T : class
    {
        protected T Target => AssociatedObject as T;
    }

    /// <summary>Runs its Command with its CommandParameter when the command can execute.</summary>
    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(System.Windows.Input.ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public System.Windows.Input.ICommand Command
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }
    }

    /// <summary>
    /// Runs its actions when the named event of the element it is attached to is raised. Its actions
    /// are a dependency property, so they take the element's DataContext for their bindings.
    /// </summary>
    [ContentProperty(nameof(Actions))]
    public class EventTrigger : Animatable, IAttachedObject
    {
        private static readonly DependencyProperty ActionsProperty = DependencyProperty.Register(
            "ShadowActions", typeof(AttachedCollection<TriggerAction>), typeof(EventTrigger), new PropertyMetadata(null));

        public EventTrigger()
        {
            SetValue(ActionsProperty, new AttachedCollection<TriggerAction>());
        }

        public AttachedCollection<TriggerAction> Actions => (AttachedCollection<TriggerAction>)GetValue(ActionsProperty);

        public string EventName { get; set; }

        public void Attach(DependencyObject dependencyObject)
        {
            EventInfo eventInfo = dependencyObject.GetType().GetEvent(EventName)
                ?? throw new ArgumentException($"{dependencyObject.GetType().Name} has no event {EventName}.");
            MethodInfo onEvent = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            eventInfo.AddEventHandler(dependencyObject, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, onEvent));
            Actions.Attach(dependencyObject);
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (TriggerAction action in Actions)
                action.CallInvoke(e);
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    /// <summary>A collection whose items are attached to the collection's element.</summary>
    public class AttachedCollection<T> : FreezableCollection<T> where T : DependencyObject, IAttachedObject
    {
        private DependencyObject _associatedObject;

        internal AttachedCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            foreach (T item in this)
                item.Attach(dependencyObject);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_associatedObject == null || e.NewItems == null)
                return;
            foreach (T item in e.NewItems)
                item.Attach(_associatedObject);
        }

        protected override Freezable CreateInstanceCore() => new AttachedCollection<T>();
    }

    /// <summary>The attached property holding the triggers of an element.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(AttachedCollection<EventTrigger>), typeof(Interaction), new PropertyMetadata(null));

        public static AttachedCollection<EventTrigger> GetTriggers(DependencyObject obj)
        {
            var triggers = (AttachedCollection<EventTrigger>)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new AttachedCollection<EventTrigger>();
                triggers.Attach(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }
}
