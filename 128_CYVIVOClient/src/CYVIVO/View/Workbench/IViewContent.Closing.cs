using System.ComponentModel;

namespace CYVIVO.View.Workbench
{
    public partial interface IViewContent
    {
        /// <summary>页关闭之前（设置 Cancel 不关闭）</summary>
        event CancelEventHandler Closing;
    }
}
