using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Command
{
    public abstract partial class ClientCommand : IClientCommand
    {
        /// <summary>客户端的工作台（打开页、对话框）</summary>
        protected IWorkbench Workbench => ClientRuntime.Workbench;
    }
}
