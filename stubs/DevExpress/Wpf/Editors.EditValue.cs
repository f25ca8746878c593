// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors, not served): the edited-value property that bindings
// name (on a text editor it is the text) and the default button's click event of a button edit, as 113's diagram
// property editors use them. Plain members; no DevExpress editor behaviour is rebuilt.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>The base of the editors: its edited value.</summary>
    public class BaseEdit : Control, IBaseEdit
    {
        /// <summary>The type the edited value is converted to (null: as it is).</summary>
        public System.Type EditValueType { get; set; }

        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(BaseEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object EditValue
        {
            get => this.GetValue(EditValueProperty);
            set => this.SetValue(EditValueProperty, value);
        }
    }

    public partial class TextEditBase
    {
        /// <summary>The edited value of a text editor is its text.</summary>
        public static readonly DependencyProperty EditValueProperty = TextProperty;
    }

    public partial class ButtonEdit
    {
        /// <summary>Raised when the default button is clicked.</summary>
        public event RoutedEventHandler DefaultButtonClick;
    }
}
