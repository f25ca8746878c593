/*
 * Maps supply history rows to the table APS_MRP_ASSIGN_HIS_SUPPLY with all properties mapped,
 * indexes HistoryReportId, and turns off data sync and phantoms for this entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    internal class MrpAssignHistorySupplyConfig
        : EntityConfig<MrpAssignHistorySupply>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_MRP_ASSIGN_HIS_SUPPLY").MapAllProperties();
            this.Meta.Property(MrpAssignHistorySupply.HistoryReportIdProperty).ColumnMeta.HasIndex();
            this.Meta.DisableDataSync();
            this.Meta.DisablePhantoms();
        }
    }
}
