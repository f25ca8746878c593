/*
 * Adds one menu entry that opens the Alerter screen under a fixed tree key with a fixed label, for
 * the WPF menu builder.
 */
using CYVIVO.Alert;
using CYVIVO.Common.Menus;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Alert.Menus
{
    public class AlertWpfMenuInit : IWpfMenuInit
    {
        public List<MenuDto> GetMenuDtos()
        {
            return new List<MenuDto>
            {
                new MenuDto
                {
                    TreeKey = "SNest.调度预警",
                    Label = "预警配置",
                    EntityType=typeof(Alerter),
                },
            };
        }
    }
}
