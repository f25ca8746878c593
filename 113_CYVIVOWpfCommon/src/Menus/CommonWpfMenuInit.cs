/*
 * Supplies the fixed menu tree for the common module. A root "SNest" node holds three group nodes,
 * and each group holds leaf entries bound to an entity type.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.Global;
using CYVIVO.Common.Configs.Module;
using CYVIVO.Common.Menus;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Organizations;
using CYVIVO.Common.Positions;
using CYVIVO.Common.Prints;
using CYVIVO.Common.Sender;
using CYVIVO.Common.Signature;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Common.Menus
{
    public class CommonWpfMenuInit : IWpfMenuInit
    {
        public List<MenuDto> GetMenuDtos()
        {
            // Each TreeKey here is the dot-joined chain of the labels above the entry: "SNest" for
            // the groups and "SNest.<group label>" for their leaves. Only the entries with
            // IsLeafNode=false and no EntityType act as groups. The root is the only entry with a
            // Sort value or an Icon.
            return new List<MenuDto>
            {
                new MenuDto() { Label = "SNest", Sort=0, Icon="snest icon-snest",IsLeafNode=false },

                new MenuDto() { TreeKey = "SNest", Label = "通用配置",IsLeafNode=false },
                new MenuDto() { TreeKey = "SNest", Label = "调度预警" ,IsLeafNode=false},
                new MenuDto() { TreeKey = "SNest", Label = "基础功能" ,IsLeafNode=false},


                new MenuDto() { TreeKey = "SNest.通用配置", Label = "全局配置项" ,EntityType=  typeof(GlobalConfig)},
                new MenuDto() { TreeKey = "SNest.通用配置", Label = "模块配置项" ,EntityType=  typeof(ModuleConfig)},
                new MenuDto() { TreeKey = "SNest.通用配置", Label = "快码" ,EntityType=  typeof(CatalogType)},
                new MenuDto() { TreeKey = "SNest.通用配置", Label = "模板设置" ,EntityType=  typeof(PrintTemplate)},
                new MenuDto() { TreeKey = "SNest.通用配置", Label = "编码规则" ,EntityType=  typeof(NumberRule)},

                new MenuDto() { TreeKey = "SNest.调度预警", Label = "推送模块管理" ,EntityType=  typeof(PushPlug)},
                new MenuDto() { TreeKey = "SNest.基础功能", Label = "组织架构", EntityType=  typeof(Organization)},
                new MenuDto() { TreeKey = "SNest.基础功能", Label = "岗位定义", EntityType=  typeof(Position)},
                new MenuDto() { TreeKey = "SNest.基础功能", Label = "签名记录", EntityType=  typeof(SignatureRecord)}

            };
        }
    }
}
