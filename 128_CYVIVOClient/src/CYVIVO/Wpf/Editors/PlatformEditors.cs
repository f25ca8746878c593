/*
 * Holds the built-in editors that PropertyEditorFactory registers under the platform names. Each
 * one builds a WPF control in CreateEditingElement and names the dependency property to bind
 * through BindingProperty. Most call ResetBinding, which binds that property to the entity
 * property, and SetAutomationElement. Editors that set RaisePropertyChangeEvents do so before
 * ResetBinding, because CreateBinding reads it to choose between immediate write-back and
 * write-back on lost focus. Selection editors get their items from a configured function, the
 * property's DataSource, the selection view metadata or, for lookups, the repository of the
 * referenced entity type.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>单行文本</summary>
    public class TextEditor : PropertyEditor<TextEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => TextBox.TextProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // A MaxLength of 0 leaves TextBox length unlimited, which matches the config's "0 is
            // unlimited" rule. Wrapping, alignment and AcceptsReturn come from config members
            // declared outside this file.
            var textBox = new TextBox { MaxLength = this.Config.MaxLength, IsReadOnly = this.IsReadOnly, TextWrapping = this.Config.AllowWrapping, VerticalContentAlignment = this.Config.VerticalContentAlignment, AcceptsReturn = this.Config.AcceptsReturn };
            this.ResetBinding(textBox);
            this.SetAutomationElement(textBox);
            return textBox;
        }
    }

    /// <summary>多行文本</summary>
    public class MemoEditor : PropertyEditor<TextEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => TextBox.TextProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // Multi-line text is fixed here whatever the config says, and only MaxLength is taken
            // from TextEditorConfig.
            var textBox = new TextBox
            {
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                MinHeight = 60,
                MaxLength = this.Config.MaxLength,
                IsReadOnly = this.IsReadOnly
            };
            this.ResetBinding(textBox);
            this.SetAutomationElement(textBox);
            return textBox;
        }
    }

    /// <summary>
    /// 密码：PasswordBox 的内容不能绑定，所以绑定到它的 Tag，输入时写入 Tag
    /// </summary>
    public class PasswordEditor : PropertyEditor<TextEditorConfig>
    {
        /// <summary>
        /// PasswordBox.Password is not a dependency property, so Tag stands in as the bound value
        /// and the two event handlers below copy between Tag and Password.
        /// </summary>
        protected override DependencyProperty BindingProperty() => FrameworkElement.TagProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // Immediate write-back makes each PasswordChanged update of Tag reach the entity at
            // once.
            this.RaisePropertyChangeEvents = true;
            var box = new PasswordBox { MaxLength = this.Config.MaxLength, IsEnabled = !this.IsReadOnly };
            this.ResetBinding(box);
            // Copies the bound value into the box when it loads, and a null value becomes an empty
            // password. Setting Password here also raises PasswordChanged, which writes the same
            // text back to Tag.
            box.Loaded += (s, e) => box.Password = box.Tag as string ?? string.Empty;
            // Every edit is mirrored into Tag, and the two-way binding carries it to the entity.
            box.PasswordChanged += (s, e) => box.Tag = box.Password;
            this.SetAutomationElement(box);
            return box;
        }
    }

    /// <summary>数值（文本框中输入，按设置的范围校验）</summary>
    public class SpinEditor : PropertyEditor<SpinEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => TextBox.TextProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // Binds as text, and RaisePropertyChangeEvents stays false. So the value is written
            // back on lost focus, after the correction below has rewritten the text.
            var textBox = new TextBox { IsReadOnly = this.IsReadOnly, HorizontalContentAlignment = HorizontalAlignment.Right };
            this.ResetBinding(textBox);
            // The correction runs before keyboard focus leaves, so the text the binding then
            // writes back is the rounded or clamped text.
            textBox.PreviewLostKeyboardFocus += (s, e) =>
            {
                // Text that decimal cannot parse is left as typed. Rounding and range checks are
                // skipped for it.
                if (!decimal.TryParse(textBox.Text, out var value)) return;
                // Example: with Decimals 2, typing 3.14159 rounds to 3.14. That rounded value, not
                // the typed one, is then compared with the bounds. decimal.Round here uses
                // banker's rounding.
                if (this.Config.Decimals.HasValue && decimal.Round(value, this.Config.Decimals.Value) != value) textBox.Text = (value = decimal.Round(value, this.Config.Decimals.Value)).ToString();
                // Example: with MinValue 10, typing 7 becomes "10". The local value is not
                // updated, and the MaxValue check that follows still compares against 7.
                if (this.Config.MinValue.HasValue && value < this.Config.MinValue) textBox.Text = this.Config.MinValue.ToString();
                if (this.Config.MaxValue.HasValue && value > this.Config.MaxValue) textBox.Text = this.Config.MaxValue.ToString();
            };
            this.SetAutomationElement(textBox);
            return textBox;
        }
    }

    /// <summary>是否</summary>
    public class CheckEditor : PropertyEditor<BaseEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => ToggleButton.IsCheckedProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // Immediate write-back, so ticking the box updates the entity without waiting for
            // focus to leave.
            this.RaisePropertyChangeEvents = true;
            var checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            // Config is typed as BaseEditorConfig, so the checkbox-specific settings are read only
            // when the property metadata actually supplies a CheckEditorConfig.
            if (this.Config is CheckEditorConfig config)
            {
                if (config.Size.HasValue) checkBox.Width = checkBox.Height = config.Size.Value;
                // Applied before ResetBinding, which ANDs IsEnabled with not-read-only. A config
                // that disables the box keeps it disabled even when the property is editable.
                checkBox.IsEnabled = config.IsEnabled;
                // 两种状态的文字：选中时取第一个，未选中时取第二个
                if (config.DisplayName != null && config.DisplayName.Length == 2)
                {
                    // One handler for every state. A null or indeterminate IsChecked counts as
                    // unchecked and shows the second label.
                    RoutedEventHandler showState = (o, e) => checkBox.Content = checkBox.IsChecked == true ? config.DisplayName[0] : config.DisplayName[1];
                    checkBox.Checked += showState;
                    checkBox.Unchecked += showState;
                    // Loaded sets the label for the initial bound value, because Checked does not
                    // fire for a box that starts unchecked.
                    checkBox.Loaded += showState;
                }
            }
            this.ResetBinding(checkBox);
            this.SetAutomationElement(checkBox);
            return checkBox;
        }
    }

    /// <summary>日期</summary>
    public class DateEditor : PropertyEditor<BaseEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => DatePicker.SelectedDateProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // SelectedDate is a nullable DateTime, so this suits DateTime and DateTime?
            // properties, and immediate write-back stores a pick at once.
            this.RaisePropertyChangeEvents = true;
            var picker = new DatePicker();
            this.ResetBinding(picker);
            this.SetAutomationElement(picker);
            return picker;
        }
    }

    /// <summary>枚举：下拉选择枚举的值</summary>
    public class EnumEditor : PropertyEditor<BaseEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => Selector.SelectedItemProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            this.RaisePropertyChangeEvents = true;
            // Unwraps a Nullable enum, so both MyEnum and MyEnum? properties list the enum's
            // values.
            var type = Nullable.GetUnderlyingType(this.Meta.PropertyType) ?? this.Meta.PropertyType;
            // A property type that is not an enum gets no items, and the combo box stays empty.
            var comboBox = new ComboBox { ItemsSource = type.IsEnum ? Enum.GetValues(type) : null };
            this.ResetBinding(comboBox);
            this.SetAutomationElement(comboBox);
            return comboBox;
        }
    }

    /// <summary>下拉选择：可选的值来自设置的 ItemsSource，或属性的数据源</summary>
    public class DropDownEditor : PropertyEditor<DropDownEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => Selector.SelectedItemProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            this.RaisePropertyChangeEvents = true;
            // IsEditable only lets the user type free text. Read-only is still enforced by
            // ResetBinding disabling the control.
            var comboBox = new ComboBox { IsEditable = !this.IsReadOnly };
            // The configured ItemsSource function wins. Otherwise the property's DataSource is
            // called for the current object with PagingInfo.Empty, and a result that is not
            // IEnumerable becomes null.
            comboBox.ItemsSource = this.Config.ItemsSource?.Invoke()
                ?? this.Meta.DataSource?.Invoke(this.Context.CurrentObject, PagingInfo.Empty, null) as IEnumerable;
            this.ResetBinding(comboBox);
            this.SetAutomationElement(comboBox);
            return comboBox;
        }
    }

    /// <summary>
    /// 下拉选择：可选项每次打开时由设置的 ItemsSource 取得，值为选中项的 ValueMember，显示 DisplayMember
    /// </summary>
    public class ComboBoxEditor : PropertyEditor<ComboBoxEditorConfig>
    {
        public const string EditorName = "Platform_ComboBox";

        protected override DependencyProperty BindingProperty() => Selector.SelectedValueProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            this.RaisePropertyChangeEvents = true;
            // The value written to the entity is the selected item's ValueMember, and the item
            // shows DisplayMember. Null members make WPF use the item itself.
            var comboBox = new ComboBox { SelectedValuePath = this.Config.ValueMember, DisplayMemberPath = this.Config.DisplayMember, IsEnabled = !this.IsReadOnly };
            // Items are loaded at creation so an existing value can be matched and shown before
            // the list is first opened.
            comboBox.ItemsSource = this.Config.ItemsSource?.Invoke();
            // Reloads on every opening, so items added since the last opening appear. A null
            // function clears the list.
            comboBox.DropDownOpened += (s, e) => comboBox.ItemsSource = this.Config.ItemsSource?.Invoke();
            this.ResetBinding(comboBox);
            this.SetAutomationElement(comboBox);
            return comboBox;
        }
    }

    /// <summary>
    /// 选择实体（引用属性）：可选的实体来自属性的数据源（UseDataSource），没有时为引用的实体类型的全部实体
    /// （客户端的仓库是数据门户的代理，在服务器取数）；选中的实体的 Id 写入引用 Id 属性
    /// </summary>
    public class LookUpEditor : PropertyEditor<PagingLookUpEditorConfig>
    {
        protected override DependencyProperty BindingProperty() => Selector.SelectedValueProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            this.RaisePropertyChangeEvents = true;
            var selection = this.Meta.GetSelectionViewMeta();
            // The referenced entity type is taken from the selection view metadata, then from a
            // RefId property, then from a RefEntity property. It stays null if none applies.
            var refType = selection?.SelectionEntityType ?? (this.Meta.ManagedProperty as IRefIdProperty)?.RefEntityType
                ?? (this.Meta.ManagedProperty as IRefEntityProperty)?.RefEntityType;
            // SelectedValuePath falls back from config to selection metadata to "Id".
            // DisplayMemberPath falls back from config to selection metadata to the entity
            // metadata's DisplayMember.
            var comboBox = new Controls.PagingLookUpControl
            {
                SelectedValuePath = this.Config.ValueMember ?? selection?.SelectedValuePath?.Name ?? "Id",
                DisplayMemberPath = this.Config.DisplayMember ?? selection?.DisplayMemberPath?.Name ?? (refType != null ? CommonModel.Entities.Find(refType)?.DisplayMember : null)
            };
            // Items are loaded lazily, so creating the editor does not query data.
            comboBox.DropDownOpened += (s, e) =>
            {
                // Loads only on the first opening, unless ReloadDataOnPopping asks for fresh items
                // on every opening.
                if (comboBox.ItemsSource == null || this.Config.ReloadDataOnPopping)
                    comboBox.ItemsSource = this.LoadItems(refType);
            };
            this.ResetBinding(comboBox);
            this.SetAutomationElement(comboBox);
            return comboBox;
        }

        private IEnumerable LoadItems(Type refType)
        {
            // The property's DataSource is tried first. When it is absent or returns null, the
            // selection metadata's DataSourceProvider is tried. Both get the current object and
            // the same PagingInfo(1, 200).
            var data = this.Meta.DataSource?.Invoke(this.Context.CurrentObject, new PagingInfo(1, 200), null)
                ?? this.Meta.GetSelectionViewMeta()?.DataSourceProvider?.Invoke(this.Context.CurrentObject as Entity, new PagingInfo(1, 200), null);
            // An enumerable result is copied into a List, so it is enumerated once, here, and not
            // again by the control.
            if (data is IEnumerable items) return items.Cast<object>().ToList();
            // A non-enumerable or null result falls back to the repository of the referenced type,
            // with the same paging. Without a referenced type there are no items.
            return refType == null ? null : RepositoryFactory.Find(refType).GetAll(new PagingInfo(1, 200));
        }
    }
}
