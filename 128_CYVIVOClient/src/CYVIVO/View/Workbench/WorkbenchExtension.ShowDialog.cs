using System;
using System.Windows;

namespace CYVIVO.View.Workbench
{
    public static partial class WorkbenchExtension
    {
        /// <summary>以 <paramref name="key"/> 在对话框中显示内容，返回对话框的结果</summary>
        public static int ShowDialog(IWorkbench workbench, string key, FrameworkElement content, Action<IDialogContent> config = null)
            => workbench.ShowDialog(key, content, config);
    }
}
