using CYVIVO.Wpf.Editors;

namespace CYVIVO.AutoUI
{
    /// <summary>
    /// 界面生成的登记：属性编辑器（模块在 IApp.AllModulesIntialized 时登记自己的编辑器）
    /// </summary>
    public static class BlockUIFactory
    {
        /// <summary>属性编辑器的登记</summary>
        public static PropertyEditorFactory PropertyEditorFactory { get; } = new PropertyEditorFactory();
    }
}
