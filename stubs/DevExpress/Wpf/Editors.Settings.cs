// Stand-in for DevExpress WPF editor settings (DevExpress.Xpf.Editors.Settings, not served): the settings that 113's
// catalog editor gives, which create their registered editor and assign their options (display and value members,
// editable text) to it. No DevExpress editor behaviour is rebuilt.
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Grid.LookUp;

namespace DevExpress.Xpf.Editors
{
    /// <summary>An editor: its edited value.</summary>
    public interface IBaseEdit
    {
        object EditValue { get; set; }
    }

    /// <summary>The light editor a grid shows in a cell that is not being edited.</summary>
    public class InplaceBaseEdit : BaseEdit
    {
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    /// <summary>An editor's settings: they create the editor registered for them and assign their options to it.</summary>
    public abstract class BaseEditSettings : System.Windows.DependencyObject
    {
        public bool AllowNullInput { get; set; }

        /// <summary>The text shown for a value.</summary>
        public virtual string GetDisplayText(object editValue, bool applyFormatting) => editValue?.ToString();

        /// <summary>Creates the editor registered for these settings (EditorSettingsProvider) and assigns the settings to it.</summary>
        public IBaseEdit CreateEditor()
        {
            var edit = EditorSettingsProvider.Default.CreateEditor(this.GetType());
            this.AssignToEditCore(edit);
            return edit;
        }

        protected virtual void AssignToEditCore(IBaseEdit edit)
        {
        }
    }

    /// <summary>The settings of a lookup editor.</summary>
    public class LookUpEditSettings : BaseEditSettings
    {
        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        public bool IsTextEditable { get; set; }

        public bool IsPopupAutoWidth { get; set; } = true;

        protected override void AssignToEditCore(IBaseEdit edit)
        {
            if (edit is LookUpEdit lookUp)
            {
                lookUp.DisplayMember = this.DisplayMember;
                lookUp.ValueMember = this.ValueMember;
                lookUp.IsEditable = this.IsTextEditable;
            }
        }
    }

    /// <summary>The editors registered for settings types.</summary>
    public class EditorSettingsProvider
    {
        private readonly Dictionary<Type, Func<bool, IBaseEdit>> _editors = new Dictionary<Type, Func<bool, IBaseEdit>>();

        public static EditorSettingsProvider Default { get; } = new EditorSettingsProvider();

        /// <summary>Registers the editor (created by <paramref name="createEditor"/>, not optimized for a cell) of a settings type.</summary>
        public void RegisterUserEditor2(Type editorType, Type editSettingsType, Func<bool, IBaseEdit> createEditor, Func<BaseEditSettings> createEditSettings)
            => _editors[editSettingsType] = createEditor;

        internal IBaseEdit CreateEditor(Type editSettingsType)
            => _editors.TryGetValue(editSettingsType, out var create) ? create(false) : throw new InvalidOperationException($"No editor is registered for {editSettingsType.Name}");
    }
}
