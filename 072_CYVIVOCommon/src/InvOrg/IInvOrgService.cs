using System.Collections.Generic;

namespace CYVIVO.Common.InvOrg
{
    /// <summary>
    /// 库存组织的界面服务：桌面客户端的权限模块实现它（在对话框中选择库存组织）
    /// </summary>
    public interface IInvOrgService
    {
        /// <summary>
        /// 显示选择库存组织的对话框，返回选中的库存组织的编码；取消时为空列表
        /// </summary>
        IList<int> ShowSelectedDialog(bool isMultiSelected);
    }
}
