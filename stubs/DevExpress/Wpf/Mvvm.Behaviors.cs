// Stand-in for DevExpress MVVM interactivity (DevExpress.Mvvm.UI.Interactivity, not served): a behaviour attached to an
// element, and the behaviours of an element (Interaction.GetBehaviors; adding one attaches it). No DevExpress behaviour
// is rebuilt.
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>A behaviour attached to an element.</summary>
    public abstract class Behavior : DependencyObject
    {
        /// <summary>The element the behaviour is attached to.</summary>
        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>Attaches the behaviour to <paramref name="element"/>.</summary>
        public void Attach(DependencyObject element)
        {
            this.AssociatedObject = element;
            this.OnAttached();
        }

        /// <summary>Detaches the behaviour.</summary>
        public void Detach()
        {
            this.OnDetaching();
            this.AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    /// <summary>The behaviours of an element: adding one attaches it to the element, removing one detaches it.</summary>
    public class BehaviorCollection : ObservableCollection<Behavior>
    {
        private readonly DependencyObject _owner;

        internal BehaviorCollection(DependencyObject owner) { _owner = owner; }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(_owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }
    }

    /// <summary>The behaviours of elements.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        /// <summary>The behaviours of <paramref name="element"/> (created on first use).</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            var behaviors = (BehaviorCollection)element.GetValue(BehaviorsProperty);
            if (behaviors == null) element.SetValue(BehaviorsProperty, behaviors = new BehaviorCollection(element));
            return behaviors;
        }
    }
}
