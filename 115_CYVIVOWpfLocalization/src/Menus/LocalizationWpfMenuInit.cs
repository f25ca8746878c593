/*
 * Contributes one menu entry under the tree key "SNest.基础功能". The entry opens the Resource entity.
 */
using CYVIVO.Common.Menus;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Localization.Menus
{
    /// <summary>
    /// 本地化相关wpf菜单初始化
    /// </summary>
    public class LocalizationWpfMenuInit : IWpfMenuInit
    {
        /// <summary>
        /// 获取菜单信息
        /// </summary>
        /// <returns></returns>
        public List<MenuDto> GetMenuDtos()
        {
            // A new list is built on every call, so a caller can change it without affecting later
            // calls.
            return new List<MenuDto>()
            {
                new MenuDto(){TreeKey="SNest.基础功能",
                    Label="本地化",
                    EntityType=typeof(CYVIVO.Localization.Resource)}
            };
        }
    }
}
