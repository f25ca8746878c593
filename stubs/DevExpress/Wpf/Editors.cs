// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors, not served): the check, text and button editors that the
// desktop client's property editors, search boxes and permission trees use, each the nearest WPF control. CheckEdit is a
// WPF check box (EditValue is IsChecked), TextEdit a WPF text box (EditValue is its text), ButtonEdit a text edit with
// WPF buttons. Only the members the parts call; no DevExpress editor behaviour (masks, popups, themes) is rebuilt.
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

    /// <summary>When a search panel finds: as typed, or on Enter.</summary>
    public enum FindMode
    {
        Default,
        Always,
        FindClick
    }

    /// <summary>The picture of an editor button.</summary>
    public enum GlyphKind
    {
        None, User, DropDown, Regular, Search, Ellipsis, Apply, Cancel, Clear, Plus, Minus, Refresh, Edit, NextPage, Prev, Undo
    }

    /// <summary>The check editor: a WPF check box whose EditValue is IsChecked.</summary>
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

    /// <summary>The base of the text editors: a WPF text box whose EditValue is its text.</summary>
    public partial class TextEditBase : TextBox
    {
        private string _oldText = string.Empty;

        /// <summary>The edited value (the text).</summary>
        public object EditValue
        {
            get => this.Text;
            set => this.Text = value?.ToString() ?? string.Empty;
        }

        /// <summary>Raised when the text changes.</summary>
        public event EditValueChangedEventHandler EditValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            var old = _oldText;
            _oldText = this.Text;
            this.EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(old, this.Text));
        }
    }

    /// <summary>The text editor.</summary>
    public class TextEdit : TextEditBase
    {
    }

    /// <summary>A button of a button edit: a WPF button (an ellipsis glyph shows "...").</summary>
    public class ButtonInfo : Button
    {
        private GlyphKind _glyphKind;

        /// <summary>The picture of the button.</summary>
        public GlyphKind GlyphKind
        {
            get => _glyphKind;
            set
            {
                _glyphKind = value;
                this.Content = value == GlyphKind.Ellipsis ? "..." : value.ToString();
            }
        }
    }

    /// <summary>A text editor with buttons: the text box and its list of buttons.</summary>
    [ContentProperty(nameof(Buttons))]
    public partial class ButtonEdit : TextEdit
    {
        /// <summary>Whether the text can be typed.</summary>
        public bool IsTextEditable
        {
            get => !this.IsReadOnly;
            set => this.IsReadOnly = !value;
        }

        /// <summary>Whether the default drop-down button shows.</summary>
        public bool AllowDefaultButton { get; set; } = true;

        /// <summary>The editor's buttons.</summary>
        public ObservableCollection<ButtonInfo> Buttons { get; } = new ObservableCollection<ButtonInfo>();
    }
}
