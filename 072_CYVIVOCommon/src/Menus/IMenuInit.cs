using System.Collections.Generic;

namespace CYVIVO.Common.Menus
{
    /// <summary>
    /// 模块菜单初始化：提供本模块的菜单定义
    /// </summary>
    public interface IMenuInit
    {
        /// <summary>
        /// 获取菜单定义
        /// </summary>
        List<MenuDto> GetMenuDtos();
    }

    /// <summary>
    /// WPF 平台菜单初始化
    /// </summary>
    public interface IWpfMenuInit : IMenuInit
    {
    }

    /// <summary>
    /// Web 平台菜单初始化
    /// </summary>
    public interface IWebMenuInit : IMenuInit
    {
    }
}
