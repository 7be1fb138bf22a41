// Stand-in for the Microsoft.Xaml.Behaviors library (XAML behaviours), which is not served here.
// Written from the project's own callers: a behaviour or trigger action is attached to one element
// (AssociatedObject), Behavior runs OnAttached/OnDetaching, a trigger action runs Invoke, and
// TargetedTriggerAction<T> acts on its Target. Interaction.Behaviors / Interaction.Triggers with an
// EventTrigger attach them from XAML.
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/xaml/behaviors", "i")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Something that can be attached to one element at a time.</summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject dependencyObject);
        void Detach();
    }

    public abstract class Behavior : Animatable, IAttachedObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        internal Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject => _associatedObject;
        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
                return;
            if (_associatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to another element.");
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"{GetType().Name} can only be attached to a {_associatedType.Name}.");
            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            _associatedObject = null;
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        internal TriggerAction(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject => _associatedObject;
        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter) => Invoke(parameter);

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
                return;
            if (_associatedObject != null)
                throw new InvalidOperationException("The action is already attached to another element.");
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"{GetType().Name} can only be attached to a {_associatedType.Name}.");
            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            _associatedObject = null;
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction() : base(typeof(T)) { }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>A trigger action that acts on the element it is attached to.</summary>
    public abstract class TargetedTriggerAction<T> : TriggerAction<DependencyObject> where T : class
    {
        protected T Target => base.AssociatedObject as T;
    }

    /// <summary>Runs its Command with its CommandParameter when the command can execute.</summary>
    public class InvokeCommandAction : TriggerAction<DependencyObject>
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

    /// <summary>Runs its actions when something happens on the element it is attached to.</summary>
    [ContentProperty(nameof(Actions))]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        protected TriggerBase()
        {
            Actions = new AttachedCollection<TriggerAction>(() => _associatedObject);
        }

        public AttachedCollection<TriggerAction> Actions { get; }

        protected DependencyObject AssociatedObject => _associatedObject;
        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
                action.CallInvoke(parameter);
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject)
                return;
            _associatedObject = dependencyObject;
            Actions.Attach(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            Actions.Detach();
            _associatedObject = null;
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>Runs its actions when the named event of the element it is attached to is raised.</summary>
    public class EventTrigger : TriggerBase
    {
        private EventInfo _event;
        private Delegate _handler;

        public EventTrigger() { }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName { get; set; } = "Loaded";

        protected override void OnAttached()
        {
            _event = AssociatedObject.GetType().GetEvent(EventName)
                ?? throw new ArgumentException($"{AssociatedObject.GetType().Name} has no event {EventName}.");
            MethodInfo invoke = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, invoke);
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        protected override void OnDetaching()
        {
            _event?.RemoveEventHandler(AssociatedObject, _handler);
            _event = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs e) => InvokeActions(e);
    }

    /// <summary>A collection whose items are attached to the collection's element.</summary>
    public class AttachedCollection<T> : FreezableCollection<T> where T : DependencyObject, IAttachedObject
    {
        private readonly Func<DependencyObject> _owner;
        private DependencyObject _associatedObject;

        internal AttachedCollection(Func<DependencyObject> owner = null)
        {
            _owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            foreach (T item in this)
                item.Attach(dependencyObject);
        }

        internal void Detach()
        {
            foreach (T item in this)
                item.Detach();
            _associatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_associatedObject == null)
                return;
            if (e.OldItems != null)
                foreach (T item in e.OldItems)
                    item.Detach();
            if (e.NewItems != null)
                foreach (T item in e.NewItems)
                    item.Attach(_associatedObject);
        }

        protected override Freezable CreateInstanceCore() => new AttachedCollection<T>(_owner);
    }

    /// <summary>Attached properties holding the behaviours and triggers of an element.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(AttachedCollection<Behavior>), typeof(Interaction), new PropertyMetadata(null));

        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(AttachedCollection<TriggerBase>), typeof(Interaction), new PropertyMetadata(null));

        public static AttachedCollection<Behavior> GetBehaviors(DependencyObject obj) => GetCollection<Behavior>(obj, BehaviorsProperty);

        public static AttachedCollection<TriggerBase> GetTriggers(DependencyObject obj) => GetCollection<TriggerBase>(obj, TriggersProperty);

        private static AttachedCollection<T> GetCollection<T>(DependencyObject obj, DependencyProperty property) where T : DependencyObject, IAttachedObject
        {
            var collection = (AttachedCollection<T>)obj.GetValue(property);
            if (collection == null)
            {
                collection = new AttachedCollection<T>();
                collection.Attach(obj);
                obj.SetValue(property, collection);
            }
            return collection;
        }
    }
}
