// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors, not served): the button edit and check edit that the
// desktop client's search boxes and permission trees use. ButtonEdit is a WPF text box (EditValue is its text), its
// buttons WPF buttons; CheckEdit a WPF check box (EditValue is IsChecked). Only the members the parts call; no
// DevExpress editor behaviour (masks, themes, button layout) is rebuilt.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Editors
{
    /// <summary>Handles a change of an editor's value.</summary>
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    /// <summary>A change of an editor's value.</summary>
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    /// <summary>The glyph a button shows.</summary>
    public enum GlyphKind
    {
        None,
        User,
        DropDown,
        Regular,
        Search,
        Cancel,
        Apply,
        Edit,
        Plus,
        Minus,
        Refresh
    }

    /// <summary>A button of a button edit: a WPF button.</summary>
    public class ButtonInfo : Button
    {
        /// <summary>The glyph the button shows.</summary>
        public GlyphKind GlyphKind { get; set; }
    }

    /// <summary>A text editor with buttons: a WPF text box whose EditValue is its text.</summary>
    [ContentProperty(nameof(Buttons))]
    public class ButtonEdit : TextBox
    {
        private string _oldText = string.Empty;

        /// <summary>Whether the default (drop-down) button is shown.</summary>
        public bool AllowDefaultButton { get; set; } = true;

        /// <summary>The editor's buttons.</summary>
        public Collection<ButtonInfo> Buttons { get; } = new Collection<ButtonInfo>();

        /// <summary>The edited value (the text).</summary>
        public object EditValue
        {
            get => this.Text;
            set => this.Text = value?.ToString() ?? string.Empty;
        }

        /// <summary>Raised when the value changes.</summary>
        public event EditValueChangedEventHandler EditValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            var old = _oldText;
            _oldText = this.Text;
            this.EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(old, this.Text));
        }
    }

    /// <summary>A check editor: a WPF check box whose EditValue is IsChecked.</summary>
    public class CheckEdit : CheckBox
    {
        /// <summary>The edited value (IsChecked).</summary>
        public object EditValue
        {
            get => this.IsChecked;
            set => this.IsChecked = value as bool?;
        }

        /// <summary>Raised when the value changes.</summary>
        public event EditValueChangedEventHandler EditValueChanged;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            this.EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(false, true));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            this.EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(true, false));
        }
    }
}
