/*
 * Defines the base of every property editor and the context it runs in. The factory sets Meta and
 * Context after creating an editor. The first read of Control then calls the subclass's
 * CreateEditingElement, which usually calls ResetBinding and SetAutomationElement. ResetBinding
 * binds the subclass's BindingProperty through CreateBinding, which takes its mode from IsReadOnly
 * and its trigger from RaisePropertyChangeEvents. PropertyEditor<TConfig> adds a typed, cached
 * config.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Data;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 编辑器所在的上下文：正在编辑的实体、编辑器的设置与所在的视图
    /// </summary>
    public class EditorContext
    {
        /// <summary>正在编辑的对象（视图的当前实体）</summary>
        public object CurrentObject { get; set; }

        /// <summary>编辑器的设置</summary>
        public EditorConfig Config { get; set; }

        /// <summary>所在的视图</summary>
        public LogicalView View { get; set; }
    }

    /// <summary>
    /// 属性编辑器：为视图中的一个属性生成编辑控件（CreateEditingElement），并把控件的 BindingProperty 绑定到实体的属性。
    /// 编辑器按名称登记在 BlockUIFactory.PropertyEditorFactory 中，属性的视图元数据用 UseEditor(名称) 选它。
    /// </summary>
    public abstract partial class PropertyEditor
    {
        /// <summary>
        /// Filled once by the Control getter. IsReadOnly and the config are therefore read when the
        /// control is created, and later changes to them do not rebuild it.
        /// </summary>
        private FrameworkElement _control;

        /// <summary>属性的视图元数据</summary>
        public WPFEntityPropertyViewMeta Meta { get; internal set; }

        /// <summary>编辑的上下文</summary>
        public EditorContext Context { get; internal set; } = new EditorContext();

        /// <summary>值改变时是否立刻写回实体（否则在控件失去焦点时）</summary>
        public bool RaisePropertyChangeEvents { get; set; }

        /// <summary>编辑控件（第一次取时生成）</summary>
        public FrameworkElement Control => _control ?? (_control = this.CreateEditingElement());

        /// <summary>属性是否只读（元数据的只读与只读条件，或视图只读）</summary>
        public bool IsReadOnly => this.Meta.IsReadonlyFor(this.Context.CurrentObject) || (this.Context.View?.IsReadOnlyView ?? false);

        /// <summary>生成编辑控件</summary>
        protected abstract FrameworkElement CreateEditingElement();

        /// <summary>控件上绑定到属性值的依赖属性</summary>
        protected abstract DependencyProperty BindingProperty();

        /// <summary>
        /// 把控件的 BindingProperty 绑定到实体的属性（XPath 或属性名）：只读时单向，否则双向
        /// </summary>
        protected virtual void ResetBinding(FrameworkElement element)
        {
            // CreateBinding is virtual, and it reads RaisePropertyChangeEvents at this moment. A
            // subclass has to set that flag before calling this method.
            element.SetBinding(this.BindingProperty(), this.CreateBinding());
            // Only ever turns enabling off. A control the editor already disabled stays disabled,
            // and a read-only property disables it.
            element.IsEnabled = element.IsEnabled && !this.IsReadOnly;
        }

        /// <summary>
        /// 控件的自动化标识为属性名（界面自动化按它找到控件）
        /// </summary>
        protected void SetAutomationElement(FrameworkElement element)
        {
            // The automation id is always the property name. The automation name prefers the label
            // and falls back to the name when the label is null.
            AutomationProperties.SetAutomationId(element, this.Meta.Name);
            AutomationProperties.SetName(element, this.Meta.Label ?? this.Meta.Name);
        }
    }

    /// <summary>
    /// 使用 <typeparamref name="TConfig"/> 设置的属性编辑器
    /// </summary>
    public abstract class PropertyEditor<TConfig> : PropertyEditor where TConfig : EditorConfig, new()
    {
        /// <summary>
        /// Resolved on first access in this order: the property metadata's config, then the
        /// context's config, then a new default. A config of another type is skipped by the
        /// as-cast. The result is cached after that.
        /// </summary>
        private TConfig _config;

        /// <summary>编辑器的设置（属性元数据中的设置，没有时为默认设置）</summary>
        public TConfig Config => _config ?? (_config = this.Meta?.Config as TConfig ?? this.Context.Config as TConfig ?? new TConfig());
    }
}
