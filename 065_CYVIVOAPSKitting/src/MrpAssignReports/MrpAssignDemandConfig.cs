using CYVIVO.ManagedProperty;
using System.Data.Common;
using CYVIVO.MetaModel.DataAccess.Mappings;
using CYVIVO.DataService;
using CYVIVO.Domain;
using CYVIVO.Services.Fetch.QueryMappings;
using CYVIVO.Domain.QueryConditions;
using CYVIVO.Domain.Statistic.QueryConditions;
using CYVIVO.MetaModel.DataAccess.QueryMappings;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.AcceptanceValidation;
using CYVIVO.MetaModel.Phantoms;
using CYVIVO.MetaModel.Serialization;
using CYVIVO.MetaModel.SerializationMappings;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Langs;
using CYVIVO.Common;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// Maps demand lines to their own table; all properties become columns.
    /// </summary>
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
