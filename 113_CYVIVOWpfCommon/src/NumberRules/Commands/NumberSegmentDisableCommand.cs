/*
 * Sets the selected number segments to StatusType.停用 and saves them in a single call. The command
 * is enabled only when rows are selected and none of them is already 停用.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Wpf.Command;
using System;
using System.Data;
using System.Linq;

namespace CYVIVO.Wpf.Common.NumberRules.Commands
{
    [CommandAttribute(ToolTip = "停用选中行数据", ImageName ="Cancel", GroupType = 9, Label = "停用")]
    public class NumberSegmentDisableCommand : ListViewCommand
    {
        /// <summary>
        /// For example, with three rows selected and one already 停用, _num is 1 and the command
        /// stays disabled. An empty selection is always disabled.
        /// </summary>
        public override bool CanExecute(ListLogicalView llView)
        {
            if (llView.SelectedEntities.Count > 0)
            {
                int _num = llView.SelectedEntities.OfType<NumberSegment>().Where(w => w.Status == StatusType.停用).Count(); ;
                if (_num == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Execute(ListLogicalView llView)
        {
            llView.SelectedEntities.OfType<NumberSegment>().ForEach(item =>
            {
                item.Status = StatusType.停用;
            });

            // Collecting the rows into one EntityList lets them all be saved with a single Save
            // call instead of one call per row.
            EntityList<NumberSegment> ns = new EntityList<NumberSegment>();
            ns.AddRange(llView.SelectedEntities);

            RepositoryFactory.Save(ns);
        }
    }
}
