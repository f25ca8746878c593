/*
 * Maps MrpVersionCompareDetail to APS_MRP_VERSION_COMDTL with all properties as columns, indexes
 * the parent id column, and sets SupplyItem's column length to 400. Data sync and phantoms are
 * disabled.
 */
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    internal class MrpVersionCompareDetailConfig : EntityConfig<MrpVersionCompareDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_MRP_VERSION_COMDTL")
                .MapAllProperties();

            Meta.Property(MrpVersionCompareDetail.MrpVersionCompareIdProperty).ColumnMeta
                .HasIndex();

            Meta.Property(MrpVersionCompareDetail.SupplyItemProperty).ColumnMeta
                .HasLength(400);

            Meta.DisableDataSync();
            Meta.DisablePhantoms();
        }
    }
}
