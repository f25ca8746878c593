/*
 * Configures WPF views for SubLotRecordSn entities. It sets up a default list view that shows only
 * Sn, plus a named extended view group for sub-step Sn records. ConfigView declares that group and
 * applies the extra layout only when the group being configured matches the name. Both layouts
 * take their authorization from the task-report view model rather than from this entity.
 */
using System.Linq;
using System.Windows;
using CYVIVO;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	/// <summary>
	/// 子工步记录Sn的视图配置
	/// </summary>
	public class SubLotRecordSnViewConfig : WPFViewConfig<SubLotRecordSn>
    {
        /// <summary>
        /// 子工步记录Sn视图分组
        /// </summary>
        public const string SubLotRecordSnView = "SubLotRecordSnView";

        protected override void ConfigView()
        {
            View.DeclareExtendViewGroup(SubLotRecordSnView);
            // The group is declared unconditionally, but its layout is applied only when this
            // group is the one being configured.
            if (ViewGroup == SubLotRecordSnView)
            {
                this.ConfigSubLotRecordSnView();
            }
        }

        /// <summary>
        /// Config ListView
        /// </summary>
        protected override void ConfigListView()
        {
            //按报工界面授权
            View.AssignAuthorize(typeof(TaskReportViewModel));
            //属性按声明顺序排列
            using (this.View.OrderProperties())
            {
                this.View.Property(p => p.Sn);
            }
        }

        /// <summary>
        /// 配置子工步记录
        /// </summary>
        protected void ConfigSubLotRecordSnView()
        {
            //按报工界面授权
            View.AssignAuthorize(typeof(TaskReportViewModel));

            // Clearing the commands leaves this view with no command buttons of its own.
            this.View.ClearCommands();

            using (this.View.OrderProperties())
            {
                this.View.Property(p => p.Sn).Show(ShowInWhere.All);
                this.View.Property(p => p.CreateDate).HasLabel("操作时间").Show(ShowInWhere.All);
                this.View.Property(p => p.CreateByName).HasLabel("操作人").Show(ShowInWhere.All);
                // The update fields are hidden everywhere, so creation time and creator remain the
                // only visible audit columns.
                this.View.Property(p => p.UpdateByName).Show(ShowInWhere.None);
                this.View.Property(p => p.UpdateDate).Show(ShowInWhere.None);
            }
        }
    }
}
