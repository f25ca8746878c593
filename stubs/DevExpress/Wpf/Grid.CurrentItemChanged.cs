// Stand-in for DevExpress WPF grid (see Grid.cs): the grid's current-item event, raised when the selected row changes.
using System.Windows.Controls;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public partial class GridControl
    {
        private object _currentItem;

        /// <summary>Raised when the current (selected) row changes.</summary>
        public event CurrentItemChangedEventHandler CurrentItemChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (Equals(_currentItem, this.SelectedItem)) return;
            var old = _currentItem;
            _currentItem = this.SelectedItem;
            this.CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(old, _currentItem));
        }
    }

    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);

    /// <summary>The rows before and after a current-item change.</summary>
    public class CurrentItemChangedEventArgs : RoutedEventArgs
    {
        public CurrentItemChangedEventArgs(object oldItem, object newItem) { this.OldItem = oldItem; this.NewItem = newItem; }

        public object OldItem { get; }

        public object NewItem { get; }
    }
}
