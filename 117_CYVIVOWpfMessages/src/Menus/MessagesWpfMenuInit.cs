/*
 * Declares the WPF menu contributor for the messages module, which supplies no menu entries.
 */
using System.Collections.Generic;
using CYVIVO.Common.Menus;

namespace CYVIVO.Wpf.Messages.Menus
{
    public class MessagesWpfMenuInit : IWpfMenuInit
    {
        public List<MenuDto> GetMenuDtos()
        {
            return new List<MenuDto>();
        }
    }
}
