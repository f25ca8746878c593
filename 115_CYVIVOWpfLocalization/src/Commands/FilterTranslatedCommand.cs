/*
 * Runs the resource query once with ResourceCriteria.IsFilter switched on, then switches it off
 * again, so the filter applies only to this one query.
 */
using CYVIVO.Localization;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 过滤翻译项
    /// </summary>
    [Command(ImageName = "FilterText", Label = "过滤翻译项", ToolTip = "过滤翻译项", GroupType = CommandGroupType.Menus)]
    public class FilterTranslatedCommand : ListViewCommand
    {
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="view">逻辑视图</param>
        public override void Execute(ListLogicalView view)
        {
            // The criteria object is the query view's own data, so changing it changes what the
            // next query sends.
            var criteria = (view.QueryView.Data as ResourceCriteria);
            try
            {
                criteria.IsFilter = true;
                view.QueryView.TryExecuteQuery();
            }
            finally
            {
                // The flag is reset in finally so it is cleared even if the query throws, and
                // later ordinary queries run unfiltered.
                criteria.IsFilter = false;
            }
        }
    }
}
