/*
 * Maps editor names to editor types in one static, case-insensitive dictionary that every factory
 * instance shares. The static constructor fills it with the platform editors, and Set adds or
 * overwrites entries. Create resolves the metadata's EditorName, falls back to a name chosen from
 * the property's value type, instantiates the editor and attaches metadata, context and config. No
 * entry is ever removed, so the fallback name always resolves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 属性编辑器的登记：名称到编辑器类型（所有实例共用一份登记）。视图生成时按属性元数据的 EditorName 创建编辑器，
    /// 没有名称时按属性的类型选平台的编辑器。模块在 IApp.AllModulesIntialized 时登记自己的编辑器（同名的后登记者生效）。
    /// </summary>
    public class PropertyEditorFactory
    {
        /// <summary>
        /// A ConcurrentDictionary so that registration and lookup can run from different threads.
        /// Names differing only in case share one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> Editors = new ConcurrentDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        static PropertyEditorFactory()
        {
            Register(PlatformEditorNames.String, typeof(TextEditor));
            Register(PlatformEditorNames.Memo, typeof(MemoEditor));
            Register(PlatformEditorNames.Password, typeof(PasswordEditor));
            Register(PlatformEditorNames.Number, typeof(SpinEditor));
            Register(PlatformEditorNames.Boolean, typeof(CheckEditor));
            Register(PlatformEditorNames.Date, typeof(DateEditor));
            Register(PlatformEditorNames.Enum, typeof(EnumEditor));
            Register(PlatformEditorNames.DropDown, typeof(DropDownEditor));
            Register(ComboBoxEditor.EditorName, typeof(ComboBoxEditor));
            Register(PlatformEditorNames.EntitySelection, typeof(LookUpEditor));
            // Both entity-selection names map to the same lookup editor.
            Register(PlatformEditorNames.EntitySelectionDropDown, typeof(LookUpEditor));
            Register(ImageEditor.EditorName, typeof(ImageEditor));
            Register(DynamicEditor.EditorName, typeof(DynamicEditor));
            Register(PropertyValueEditor.EditorName, typeof(PropertyValueEditor));
        }

        /// <summary>
        /// Indexer assignment, so registering an existing name replaces the earlier type. The last
        /// registration wins.
        /// </summary>
        private static void Register(string name, Type editorType) => Editors[name] = editorType;

        /// <summary>登记（或替换）编辑器</summary>
        public void Set(string editorName, Type editorType)
        {
            // Rejects null and empty names before they reach the dictionary.
            if (editorName.IsNullOrEmpty()) throw new ArgumentNullException(nameof(editorName));
            // Only PropertyEditor subclasses are accepted, so the cast in Create cannot fail for a
            // registered type.
            if (editorType == null || !typeof(PropertyEditor).IsAssignableFrom(editorType))
                throw new ArgumentException($"编辑器 {editorName} 的类型必须派生自 PropertyEditor", nameof(editorType));
            Register(editorName, editorType);
        }

        /// <summary>按名称找编辑器类型，没有时为空</summary>
        public Type Find(string editorName) => editorName != null && Editors.TryGetValue(editorName, out var type) ? type : null;

        /// <summary>登记的编辑器名称</summary>
        public IList<string> EditorNames => Editors.Keys.OrderBy(n => n, StringComparer.Ordinal).ToList();

        /// <summary>属性默认使用的编辑器名称（按属性值的类型）</summary>
        public string DefaultEditorName(WPFEntityPropertyViewMeta meta)
        {
            // Unwraps Nullable, so int? is treated as int and DateTime? as DateTime.
            var type = Nullable.GetUnderlyingType(meta.PropertyType) ?? meta.PropertyType;
            if (type == typeof(bool)) return PlatformEditorNames.Boolean;
            if (type.IsEnum) return PlatformEditorNames.Enum;
            if (type == typeof(DateTime)) return PlatformEditorNames.Date;
            // Checked after bool and enum, which are also primitive or enum. Example: an int RefId
            // property gets EntitySelection, and a plain int or decimal gets Number.
            if (type.IsPrimitive || type == typeof(decimal)) return meta.ManagedProperty is IRefIdProperty ? PlatformEditorNames.EntitySelection : PlatformEditorNames.Number;
            if (typeof(Entity).IsAssignableFrom(type)) return PlatformEditorNames.EntitySelection;
            // Everything else, string included, since string is not primitive, falls back to the
            // text editor.
            return PlatformEditorNames.String;
        }

        /// <summary>
        /// 为属性创建编辑器：元数据的 EditorName（没有登记时按属性类型），上下文为正在编辑的对象与视图
        /// </summary>
        public PropertyEditor Create(WPFEntityPropertyViewMeta meta, EditorContext context)
        {
            // An unset or unregistered EditorName falls back to the type-based default, which is
            // always registered.
            var type = this.Find(meta.EditorName) ?? this.Find(this.DefaultEditorName(meta));
            // The true argument allows a non-public parameterless constructor.
            var editor = (PropertyEditor)Activator.CreateInstance(type, true);
            editor.Meta = meta;
            editor.Context = context ?? new EditorContext();
            // A config already placed in the context is kept, and only a missing one is filled
            // from the metadata.
            editor.Context.Config = editor.Context.Config ?? meta.Config;
            return editor;
        }
    }

    /// <summary>
    /// 平台编辑器的名称（UseEditor 的参数）
    /// </summary>
    public static class PlatformEditorNames
    {
        /// <summary>
        /// Every built-in name is registered in the factory's static constructor.
        /// </summary>
        public const string String = "Platform_String";
        public const string Memo = "Platform_Memo";
        public const string Password = "Platform_Password";
        public const string Number = "Platform_Number";
        public const string Boolean = "Platform_Boolean";
        public const string Date = "Platform_Date";
        public const string Enum = "Platform_Enum";
        public const string DropDown = "Platform_DropDown";
        public const string EntitySelection = "Platform_EntitySelection";
        public const string EntitySelectionDropDown = "Platform_EntitySelection_DropDown";
    }
}
