/*
 * Sets up the list view of WOSecurity records: it ties permissions to both the original and the V2
 * security view models, replaces the inherited commands with reprint, export, list edit and row
 * removal, and labels the collected code columns.
 */
using CYVIVO.Wpf.MES.Security.V2;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.Security
{
    public class WOSecurityViewConfig : WPFViewConfig<CYVIVO.MES.WOSecuritys.WOSecurity>
    {
        protected override void ConfigListView()
        {
            View.AssignAuthorize<CYVIVO.MES.WOSecuritys.WOSecurity>(typeof(CYVIVO.Wpf.MES.Security.SecurityViewModel), typeof(CYVIVO.Wpf.MES.Security.V2.SecurityV2ViewModel));
            // Clearing runs before UseCommands so that the four commands added afterwards are not
            // removed by it.
            View.ClearCommands(true);
            View.UseCommands(typeof(Commands.ReprintSecurityCommand), WPFCommandNames.Export, WPFCommandNames.ListEdit, typeof(Commands.RemoveRowCommand));
            View.Property(p => p.UnionCodeC).HasLabel("球管/脚踏号");
            // HostCodeStr is the only column marked read-only here.
            View.Property(p => p.HostCodeStr).HasLabel("主机号").Readonly();
            View.Property(p => p.HandleCodeStr).HasLabel("一类手柄号");
            View.Property(p => p.HandleCodeStrB).HasLabel("二类类手柄号");
            View.Property(p => p.UnionCodeA).HasLabel("三类手柄号/弯机号");
            View.Property(p => p.UnionCodeB).HasLabel("马达号");
            View.Property(p => p.HideCode).HasLabel("内置码");
            View.Property(p => p.SecurityCode).HasLabel("防伪码");
            View.Property(p => p.AccessoriesSn).HasLabel("额外配件号");
            View.Property(p => p.CreateDate).HasLabel("采集时间");
            View.Property(p => p.ReportResult).HasLabel("报工结果");
            View.Property(p => p.FailReason).HasLabel("失败原因");
            // The audit columns are declared only so that they can be hidden.
            View.Property(p => p.CreateByName).Show(ShowInWhere.Hide);
            View.Property(p => p.UpdateByName).Show(ShowInWhere.Hide);
            View.Property(p => p.UpdateDate).Show(ShowInWhere.Hide);
        }
    }
}
