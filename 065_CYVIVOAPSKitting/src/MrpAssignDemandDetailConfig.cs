/*
 * Maps the demand detail entity to the APS_MRP_ASSIGN_DEMAND_DTL table with every property as a
 * column, and configures it with both DisableDataSync and DisablePhantoms.
 */
using CYVIVO.APS.Kitting.KittingProjects; namespace CYVIVO.APS.Kitting.MrpAssignReports {
    using CYVIVO.MetaModel;
    using CYVIVO.Services;

    internal class MrpAssignDemandDetailConfig : EntityConfig<MrpAssignDemandDetail> {
        protected override void ConfigMeta() {
            this.Meta.MapTable("APS_MRP_ASSIGN_DEMAND_DTL")
                .MapAllProperties();

            // 外键索引
            this.Meta.Property(MrpAssignDemandDetail.MrpAssignReportIdProperty).ColumnMeta
                .HasIndex();
            this.Meta.Property(MrpAssignDemandDetail.MrpAssignDemandIdProperty).ColumnMeta
                .HasIndex();

            this.Meta.DisableDataSync();
            this.Meta.DisablePhantoms();
        }
    }
}
