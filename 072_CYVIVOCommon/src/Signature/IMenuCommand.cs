using System.Collections.Generic;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 菜单与命令数据的提供者
    /// </summary>
    public interface IMenuCommand
    {
        /// <summary>
        /// 菜单与命令数据
        /// </summary>
        MenuCommandData GetMenuCommandData();

        /// <summary>
        /// APP 菜单数据
        /// </summary>
        List<AppMenuData> GetAppMenuData();
    }

    /// <summary>
    /// 工作台数据的提供者
    /// </summary>
    public interface IWorkbench
    {
        /// <summary>
        /// 工作台页签数据
        /// </summary>
        MenuTabData GetWorkbenchData();
    }
}
