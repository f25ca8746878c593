/*
 * Holds the serializable settings objects that editors read through
 * PropertyEditor<TConfig>.Config. BaseEditorConfig carries the settings shared by every editor.
 * Each derived class adds what one editor kind reads, such as text length, numeric bounds,
 * checkbox labels, item sources or lookup member paths. Several classes are partial, so more
 * settings can come from other declarations, for example SpinEditorConfig.Decimals.
 */
using System;
using System.Collections;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 编辑器的常用设置
    /// </summary>
    [Serializable]
    public partial class BaseEditorConfig : EditorConfig
    {
        /// <summary>是否可用</summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>没有值时显示的文字</summary>
        public string NullText { get; set; }
    }

    /// <summary>文本编辑器的设置</summary>
    [Serializable]
    public partial class TextEditorConfig : BaseEditorConfig
    {
        /// <summary>最多的字符数（0 为不限）</summary>
        public int MaxLength { get; set; }

        /// <summary>显示的文字</summary>
        public string Text { get; set; }
    }

    /// <summary>是否编辑器的设置：开关两种状态的文字（选中、未选中），勾选框的大小</summary>
    [Serializable]
    public class CheckEditorConfig : BaseEditorConfig
    {
        /// <summary>
        /// CheckEditor uses this only when it has exactly two entries. Index 0 is shown when the
        /// box is checked and index 1 when it is not. Any other length leaves the checkbox content
        /// unchanged.
        /// </summary>
        public string[] DisplayName { get; set; }

        /// <summary>
        /// When set, CheckEditor uses this value for both the width and the height of the checkbox.
        /// </summary>
        public double? Size { get; set; }
    }

    /// <summary>数值编辑器的设置</summary>
    [Serializable]
    public partial class SpinEditorConfig : BaseEditorConfig
    {
        /// <summary>
        /// Null means no lower bound. SpinEditor replaces a smaller typed value with this one when
        /// the text box loses focus.
        /// </summary>
        public decimal? MinValue { get; set; }
        /// <summary>
        /// Null means no upper bound. It is checked after MinValue, so when the bounds are inverted
        /// the upper bound is the one applied last.
        /// </summary>
        public decimal? MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;

        /// <summary>显示的格式，如 N2</summary>
        public string Mask { get; set; }
    }

    /// <summary>下拉选择编辑器的设置：可选的值</summary>
    [Serializable]
    public class DropDownEditorConfig : BaseEditorConfig
    {
        /// <summary>取可选的值</summary>
        [NonSerialized]
        private Func<IEnumerable> _itemsSource;

        /// <summary>
        /// This is a function, not a list, so callers get fresh items each time they invoke it. The
        /// backing field is marked NonSerialized, so the function is left out when the config is
        /// serialized and is null after deserialization.
        /// </summary>
        public Func<IEnumerable> ItemsSource { get => _itemsSource; set => _itemsSource = value; }
    }

    /// <summary>
    /// 查找选择编辑器的设置：可选的实体来自属性的数据源（UseDataSource），没有时为引用的实体类型的全部实体
    /// </summary>
    [Serializable]
    public class PagingLookUpEditorConfig : BaseEditorConfig
    {
        /// <summary>显示的属性</summary>
        public string DisplayMember { get; set; }

        /// <summary>值的属性（为空时为 Id）</summary>
        public string ValueMember { get; set; }

        /// <summary>每次弹出时是否重新取可选的实体</summary>
        public bool ReloadDataOnPopping { get; set; }

        /// <summary>是否可以在可选的实体中编辑数据（为假时只能选择；这里的选择列表不编辑数据）</summary>
        public bool AllowDataEdit { get; set; } = true;
    }

    /// <summary>下拉选择编辑器的设置：值为选中项的 ValueMember，显示 DisplayMember</summary>
    [Serializable]
    public class ComboBoxEditorConfig : DropDownEditorConfig
    {
        /// <summary>值的属性</summary>
        public string ValueMember { get; set; }

        /// <summary>显示的属性</summary>
        public string DisplayMember { get; set; }
    }
}
