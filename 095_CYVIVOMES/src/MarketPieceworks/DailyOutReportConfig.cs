/*
 * Maps DailyOutReport onto table DAILY_OUT_REPORT with every property as a column, gives
 * RemarkNote a length of 1000, and calls EnablePhantoms and DisableInvOrg. MarketPieceworkConfig
 * does the same apart from the table and DisableInvOrg.
 */
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.CSM;
using CYVIVO.LogData;
using CYVIVO.Tech;
using CYVIVO.Core;

namespace CYVIVO.MES.MarketPieceworks
{
    internal class DailyOutReportConfig : EntityConfig<DailyOutReport>
    {


        protected override void ConfigMeta()
        {
            this.Meta.MapTable("DAILY_OUT_REPORT").MapAllProperties();
            this.Meta.Property(DailyOutReport.RemarkNoteProperty).ColumnMeta.HasLength(1000);
            this.Meta.EnablePhantoms();
            this.Meta.DisableInvOrg();
        }
    }
}
