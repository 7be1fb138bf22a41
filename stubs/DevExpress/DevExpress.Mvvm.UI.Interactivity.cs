// Stand-in for the DevExpress WPF suite (not served here): the attached behaviour base of
// DevExpress.Mvvm.UI.Interactivity, attached through Interaction.Behaviors.
namespace DevExpress.Mvvm.UI.Interactivity
{
    using System.Collections.ObjectModel;
    using System.Windows;

    public abstract class Behavior : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
        protected override Freezable CreateInstanceCore() => (Freezable)System.Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        public new T AssociatedObject => (T)base.AssociatedObject;
    }

    public class BehaviorCollection : ObservableCollection<Behavior>
    {
    }

    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection();
                // Only added behaviors are attached in this stub: a removed one keeps its
                // AssociatedObject and OnDetaching is never called, unlike DevExpress, which
                // detaches a behavior removed from the collection.
                behaviors.CollectionChanged += (s, e) =>
                {
                    foreach (Behavior b in e.NewItems ?? new Behavior[0]) b.Attach(obj);
                };
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
