/*
 * Fluent extension methods that pick a platform editor for a property in view configuration. Most
 * of them go through Use, which builds a fresh config of the editor's config type, lets the caller
 * adjust it, and calls UseEditor with a name from PlatformEditorNames, or
 * ComboBoxEditor.EditorName for the combo box. Several methods share one editor name and differ
 * only in config type. The three text methods use String, Memo and Password. UseCheckEditor,
 * UseBoolSwitchEditor and UseCompactCheckBox all use Boolean, and UsePagingLookUpEditor and
 * UseLookUpEditor have the same body. ShowInDetail and UseDetail set layout values instead of an
 * editor. The return types let calls be chained.
 */
using System;
using System.Collections;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图配置中为属性选平台的编辑器：View.Property(p =&gt; p.Qty).UseSpinEditor(c =&gt; c.MinValue = 1)。
    /// 每个方法设置属性元数据的编辑器名称，并换上一份新的编辑器设置（先于 <paramref name="action"/> 的修改）。
    /// </summary>
    public static class EditorExtension
    {
        /// <summary>
        /// TConfig comes from the Action parameter type declared by each public method. The new()
        /// constraint lets a default config be built even when action is null.
        /// </summary>
        private static WPFEntityPropertyViewMeta<T> Use<T, TConfig>(WPFEntityPropertyViewMeta<T> meta, string editorName, Action<TConfig> action)
            where TConfig : EditorConfig, new()
        {
            // A new config is built on every call, so settings from an earlier call for the same
            // property are not carried over.
            var config = new TConfig();
            // A null action leaves all defaults. The action runs before UseEditor, so the config
            // is complete when it is attached.
            action?.Invoke(config);
            return meta.UseEditor(editorName, config);
        }

        /// <summary>单行文本</summary>
        public static WPFEntityPropertyViewMeta<T> UseTextEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<TextEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.String, action);

        /// <summary>多行文本</summary>
        public static WPFEntityPropertyViewMeta<T> UseMemoEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<TextEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.Memo, action);

        /// <summary>密码（不显示输入的文字）</summary>
        public static WPFEntityPropertyViewMeta<T> UsePasswordEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<TextEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.Password, action);

        /// <summary>数值</summary>
        public static WPFEntityPropertyViewMeta<T> UseSpinEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<SpinEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.Number, action);

        /// <summary>是否</summary>
        public static WPFEntityPropertyViewMeta<T> UseCheckEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<BaseEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.Boolean, action);

        /// <summary>是否，以开关显示两种状态的文字（DisplayName：选中、未选中）</summary>
        public static WPFEntityPropertyViewMeta<T> UseBoolSwitchEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<CheckEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.Boolean, action);

        /// <summary>是否，给定大小的紧凑勾选框；不可用时只显示</summary>
        public static WPFEntityPropertyViewMeta<T> UseCompactCheckBox<T>(this WPFEntityPropertyViewMeta<T> meta, double? size = null, bool isEnabled = true, bool focusable = true)
        {
            // Focusable is a flag on the property's ViewMeta, not on the editor config, so it is
            // set here outside the config lambda.
            meta.ViewMeta.Focusable = focusable;
            // The type arguments are written out because a lambda alone gives nothing to infer
            // TConfig from. Size and isEnabled are copied as given, including a null size.
            return Use<T, CheckEditorConfig>(meta, PlatformEditorNames.Boolean, c => { c.Size = size; c.IsEnabled = isEnabled; });
        }

        /// <summary>在明细视图中显示，跨 <paramref name="detailColSpan"/> 列</summary>
        public static WPFEntityPropertyViewMeta<T> ShowInDetail<T>(this WPFEntityPropertyViewMeta<T> meta, int? detailColSpan)
            => meta.ShowInDetail(colSpan: detailColSpan);

        /// <summary>明细视图的内边距</summary>
        public static WPFEntityViewMeta<T> UseDetail<T>(this WPFEntityViewMeta<T> meta, double? detailPadding)
        {
            // A null padding is stored as it is, with no default filled in.
            meta.DetailPadding = detailPadding;
            return meta;
        }

        /// <summary>枚举</summary>
        public static WPFEntityPropertyViewMeta<T> UseEnumEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<BaseEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.Enum, action);

        /// <summary>下拉选择 <paramref name="itemsSource"/> 给出的值</summary>
        public static WPFEntityPropertyViewMeta<T> UseDropDownEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Func<IEnumerable> itemsSource)
            => Use<T, DropDownEditorConfig>(meta, PlatformEditorNames.DropDown, c => c.ItemsSource = itemsSource);

        /// <summary>下拉选择设置给出的项（值为 ValueMember，显示 DisplayMember）</summary>
        public static WPFEntityPropertyViewMeta<T> UseComboBoxEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<ComboBoxEditorConfig> action)
            => Use(meta, ComboBoxEditor.EditorName, action);

        /// <summary>选择实体（引用属性）</summary>
        public static WPFEntityPropertyViewMeta<T> UsePagingLookUpEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<PagingLookUpEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.EntitySelection, action);

        /// <summary>选择实体（引用属性，同 UsePagingLookUpEditor）</summary>
        public static WPFEntityPropertyViewMeta<T> UseLookUpEditor<T>(this WPFEntityPropertyViewMeta<T> meta, Action<PagingLookUpEditorConfig> action = null)
            => Use(meta, PlatformEditorNames.EntitySelection, action);
    }
}
