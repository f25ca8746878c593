/*
 * Supplies two menu entries to the WPF menu setup: one opens entity metadata and one opens
 * controller metadata, both under the same tree key.
 */
using CYVIVO.Common.Menus;
using CYVIVO.Mda.Metadatas.Controllers;
using CYVIVO.Mda.Metadatas.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Mda.Menus
{
    public class MdaWpfMenuInit : IWpfMenuInit
    {
        public List<MenuDto> GetMenuDtos()
        {
            return new List<MenuDto>()
            {
                new MenuDto()
                {
                    // Both entries carry this same TreeKey value. Their labels read as an entity
                    // metadata dictionary and controller metadata, and each entry opens the entity
                    // type it names.
                    TreeKey = "SNest.通用配置",
                    Label = "实体元数据字典",
                    EntityType = typeof(EntityMetadata)
                },
                new MenuDto()
                {
                    TreeKey = "SNest.通用配置",
                    Label = "控制器元数据",
                    EntityType = typeof(ControllerMetadata)
                },
            };
        }
    }
}
