using System;
using System.Windows;
using CYVIVO.Wpf;

namespace CYVIVO.View.Workbench
{
    /// <summary>
    /// 工作台的便捷方法
    /// </summary>
    public static partial class WorkbenchExtension
    {
        /// <summary>在对话框中显示内容（每次一个新的对话框）</summary>
        public static int ShowDialog(this IWorkbench workbench, FrameworkElement content, Action<IDialogContent> config = null)
            => workbench.ShowDialog(Guid.NewGuid().ToString(), content, config);

        /// <summary>在对话框中显示 UI 模板生成的界面</summary>
        public static int ShowDialog(this IWorkbench workbench, ControlResult ui, Action<IDialogContent> config = null)
            => workbench.ShowDialog(Guid.NewGuid().ToString(), ui.Control, config);
    }
}
