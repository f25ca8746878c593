/*
 * Supplies an IMenuCommand with no configured menus: each call returns a new, empty
 * menu-and-command set or menu list.
 */
using System.Collections.Generic;

namespace CYVIVO.Common.Signature
{
    public class DefaultMenuCommand : IMenuCommand
    {
        public MenuCommandData GetMenuCommandData()
        {
            return new MenuCommandData();
        }

        public List<AppMenuData> GetAppMenuData()
        {
            return new List<AppMenuData>();
        }
    }
}
