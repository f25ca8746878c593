/*
 * Controls whether settings rows can be added under a dashboard definition. Adding is refused when
 * there is no current parent definition, or when a Fixed-type definition already has a row.
 * Otherwise the base list-add rule decides.
 */
using System;

using CYVIVO.Dashboard.Definitions;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Dashboard.Commands
{
    /// <summary>
    /// 添加Module命令
    /// </summary>
    [Command(ImageName = "AddEntity", Label = "添加", ToolTip = "添加数据", Gestures = "Ctrl+Shift+N", GroupType = WPFCommandGroupNames.文件)]
    public class AddSettingCommand : ListAddCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var parentDef = (view)?.Parent.Current as DashboardDefinition;
            if (parentDef == null)
            {
                return false;
            }
            // With one row already present under a Fixed definition, Count is 1 and this command
            // stays disabled.
            if(parentDef.Type == DashboardType.Fixed && view.Data.Count > 0)
            {
                return false;
            }
            return base.CanExecute(view);
        }

    }
}
