// Stand-in for DevExpress WPF combo box editor (DevExpress.Xpf.Editors.ComboBoxEdit, not served): a WPF combo box whose
// edited value is its selected value, with the value and display members, as 116's module-metadata screen uses it.
// No DevExpress editor behaviour is rebuilt.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>The combo box editor.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public static readonly DependencyProperty EditValueProperty = BaseEdit.EditValueProperty.AddOwner(typeof(ComboBoxEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ComboBoxEdit)d).SelectedValue = e.NewValue));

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

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            this.EditValue = this.SelectedValue;
        }
    }
}
