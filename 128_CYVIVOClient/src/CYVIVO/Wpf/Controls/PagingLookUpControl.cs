/*
 * A ComboBox that raises SelectedIndexChanged for every selection change, after the base handling.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Controls
{
    /// <summary>
    /// 选择实体的下拉框（LookUpEditor 创建）：选中项改变时引发 SelectedIndexChanged
    /// </summary>
    public class PagingLookUpControl : ComboBox
    {
        /// <summary>选中项改变</summary>
        public event RoutedEventHandler SelectedIndexChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base runs first, so the selection state and the routed SelectionChanged event
            // are already updated when subscribers run.
            base.OnSelectionChanged(e);
            this.SelectedIndexChanged?.Invoke(this, e);
        }
    }
}
