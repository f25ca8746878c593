/*
 * Supplies two menu entries under the "SNest.通用配置" tree key: one for DashboardDefinition data and
 * one for DashboardModule data. SaveModuleCommand turns saved DashboardModule rows into runtime
 * modules.
 */
using CYVIVO.Common.Menus;
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Dashboard.Modules;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Dashboard.Menus
{
    public class DashboardWpfMenuInit : IWpfMenuInit
    {
        public List<MenuDto> GetMenuDtos()
        {
            var menus = new List<MenuDto>();
            menus.Add(new MenuDto
            {
                TreeKey = "SNest.通用配置",
                Label = "控制台定义",
                EntityType = typeof(DashboardDefinition)
            });
            menus.Add(new MenuDto()
            {
                TreeKey = "SNest.通用配置",
                Label = "控制台菜单",
                EntityType = typeof(DashboardModule)
            });
            return menus;
        }

    }
}
