using System;
using System.Windows;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.View.Workbench
{
    /// <summary>
    /// 工作台：主窗口中按键打开、切换与关闭的页（视图），以及对话框
    /// </summary>
    public interface IWorkbench
    {
        /// <summary>
        /// 主窗口
        /// </summary>
        Window MainWindow { get; }

        /// <summary>
        /// 打开模块（菜单项）的界面：按模块的键找已打开的页，没有时按模块生成界面（自定义界面或实体的列表界面）
        /// </summary>
        IViewContent OpenModule(WPFModuleMeta module, ViewTarget target = ViewTarget.Default);

        /// <summary>
        /// 显示键为 <paramref name="key"/> 的页：已打开时切换到它，否则用 <paramref name="createView"/> 生成页的内容（可设置页的标题）
        /// </summary>
        IViewContent ShowView(string key, Func<IViewContent, object> createView);

        /// <summary>
        /// 显示一个已生成的页（如单例的页）：没有打开时加入工作台，再切换到它
        /// </summary>
        IViewContent ShowView(IViewContent view);

        /// <summary>
        /// 键为 <paramref name="key"/> 的已打开的页，没有时为空
        /// </summary>
        IViewContent GetViewContent(string key);

        /// <summary>
        /// 关闭页
        /// </summary>
        void Close(string viewId);

        /// <summary>
        /// 关闭所有页
        /// </summary>
        void CloseAll();

        /// <summary>
        /// 在对话框中显示内容，返回按下的按钮的序号（对话框的 Commands 中的位置；直接关闭时为 -1）
        /// </summary>
        int ShowDialog(string key, FrameworkElement content, Action<IDialogContent> config = null);

        /// <summary>
        /// 页的键：视图组、实体类型与实体（实体的 Id）
        /// </summary>
        string CreateKey(string viewGroup, Type entityType, object entity = null);
    }
}
