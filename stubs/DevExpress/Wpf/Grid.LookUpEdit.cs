// Stand-in for DevExpress WPF lookup editor (DevExpress.Xpf.Grid.LookUp, not served): a WPF combo box whose edited value
// is its selected value, with the value and display members, the popup's content and its options as plain members.
// No DevExpress lookup behaviour (grid popup, filtering) is rebuilt.
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid.LookUp
{
    /// <summary>The lookup editor.</summary>
    public class LookUpEdit : ComboBox, IBaseEdit
    {
        public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(LookUpEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged));

        /// <summary>The edited value: the selected item's value member.</summary>
        public object EditValue
        {
            get => this.GetValue(EditValueProperty);
            set => this.SetValue(EditValueProperty, value);
        }

        public string ValueMember
        {
            get => this.SelectedValuePath;
            set => this.SelectedValuePath = value;
        }

        public string DisplayMember
        {
            get => this.DisplayMemberPath;
            set => this.DisplayMemberPath = value;
        }

        /// <summary>The popup's content (a grid control).</summary>
        public FrameworkElement PopupElement { get; set; }

        public bool AutoPopulateColumns { get; set; } = true;

        public bool AssignNullValueOnClearingEditText { get; set; }

        /// <summary>Raised when the edited value changes.</summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>Called when the popup's content is found (when the drop-down opens).</summary>
        protected virtual void FindPopupContent()
        {
        }

        protected override void OnDropDownOpened(System.EventArgs e)
        {
            this.FindPopupContent();
            base.OnDropDownOpened(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            this.EditValue = this.SelectedValue;
        }

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (LookUpEdit)d;
            edit.SelectedValue = e.NewValue;
            edit.EditValueChanged?.Invoke(edit, new EditValueChangedEventArgs(e.OldValue, e.NewValue));
        }
    }
}
