/*
 * Sets how MrpAssignSupply is stored: every property maps to table APS_MRP_ASSIGN_SUPPLY, the
 * report id column is indexed, and data sync and phantoms are turned off.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    internal class MrpAssignSupplyConfig : EntityConfig<MrpAssignSupply>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_MRP_ASSIGN_SUPPLY").MapAllProperties();

            this.Meta.Property(MrpAssignSupply.MrpAssignReportIdProperty).ColumnMeta.HasIndex();
            this.Meta.DisableDataSync();
            this.Meta.DisablePhantoms();
        }
    }
}
