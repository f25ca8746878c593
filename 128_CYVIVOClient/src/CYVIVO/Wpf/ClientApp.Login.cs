using System;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf
{
    public partial class ClientApp
    {
        /// <summary>正在运行的客户端程序</summary>
        public static ClientApp Current => ClientRuntime.App as ClientApp;

        /// <summary>显示登录窗口（如切换库存组织失败后重新登录）；登录成功时为真</summary>
        public bool Login() => new LoginWindow(this).ShowDialog() == true;

        /// <summary>发出 ChangedInvOrg（库存组织改变之后）</summary>
        public void OnChangedInvOrg() => this.ChangedInvOrg?.Invoke(this, EventArgs.Empty);
    }
}
