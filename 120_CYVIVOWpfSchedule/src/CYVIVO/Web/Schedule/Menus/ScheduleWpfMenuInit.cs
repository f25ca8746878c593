/*
 * Supplies the WPF menu with one entry that links a label under the given tree key to the
 * JobConfig entity; each call builds a fresh list.
 */
using CYVIVO.Common.Menus;
using CYVIVO.Common.Schdules;
using System.Collections.Generic;

namespace CYVIVO.Web.Schedule.Menus
{
    public class ScheduleWpfMenuInit : IWpfMenuInit, IMenuInit
    {
        public  List<MenuDto> GetMenuDtos()
        {
            return new List<MenuDto>()
            {
                new MenuDto(){ TreeKey="SNest.调度预警",Label="调度任务设置",EntityType=typeof(JobConfig) }
            };
        }
    }
}
