/*
 * Maps MrpAssignDemand to table APS_MRP_ASSIGN_DEMAND, creates a column for every property, and
 * indexes the report-id column so that rows can be looked up by report.
 */
using CYVIVO.ManagedProperty;
using System.Data.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    internal class MrpAssignDemandConfig : EntityConfig<MrpAssignDemand>
    {
        protected override void ConfigMeta()
        {
            #region 物理模型配置
            // 表
            Meta.MapTable("APS_MRP_ASSIGN_DEMAND");
            // 列
            Meta.MapAllProperties();
            // 索引
            Meta.Property(MrpAssignDemand.MrpAssignReportIdProperty).ColumnMeta.HasIndex();

            // 不需要数据同步
            Meta.DisableDataSync();

            // 不需要幻影
            Meta.DisablePhantoms();
            #endregion
        }
    }
}
