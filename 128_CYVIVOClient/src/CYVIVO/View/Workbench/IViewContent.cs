using System.Windows;

namespace CYVIVO.View.Workbench
{
    /// <summary>
    /// 工作台中的一页
    /// </summary>
    public partial interface IViewContent
    {
        /// <summary>页的键（打开时给出）</summary>
        string ViewId { get; }

        /// <summary>标题</summary>
        string Title { get; set; }

        /// <summary>页的内容</summary>
        FrameworkElement Content { get; }

        /// <summary>页的主视图（内容由 UI 模板生成时），没有时为空</summary>
        CYVIVO.Wpf.LogicalView MainView { get; }
    }
}
