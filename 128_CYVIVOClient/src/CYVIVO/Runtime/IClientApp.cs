using System;

namespace CYVIVO.Runtime
{
    /// <summary>
    /// 桌面客户端程序（ClientApp）：在应用的启动阶段之外，还有登录与切换库存组织
    /// </summary>
    public interface IClientApp : IApp
    {
        /// <summary>
        /// 登录成功之后（主窗口打开之前）
        /// </summary>
        event EventHandler LoginSuccessed;

        /// <summary>
        /// 当前库存组织改变之后
        /// </summary>
        event EventHandler ChangedInvOrg;

        /// <summary>
        /// 切换当前库存组织
        /// </summary>
        void ChangeInvOrg(int? invOrg);
    }
}
