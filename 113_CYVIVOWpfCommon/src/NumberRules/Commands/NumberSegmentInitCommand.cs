/*
 * Has NumberRuleController run InitNumberSegment, then re-runs the first related query view so the
 * list shows the new data.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Wpf.Command;
using System.Linq;

namespace CYVIVO.Wpf.Common.NumberRules.Commands
{
    [CommandAttribute(ToolTip = "初始化数据", ImageName = "Reload", GroupType = 9, Label = "初始化")]
    public class NumberSegmentInitCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            AppRuntime.Service.Resolve<NumberRuleController>().InitNumberSegment();

            // The query view is found among the view's relations by type, so the refresh goes
            // through the current query criteria.
            var qv = view.Relations.Select(p => p.View).OfType<QueryLogicalView>().FirstOrDefault();
            qv.TryExecuteQuery();
        }
    }
}
