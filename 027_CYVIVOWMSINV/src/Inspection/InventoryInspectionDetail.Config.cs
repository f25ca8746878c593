/*
 * Maps the inventory inspection detail entity to the INV_INSPECT_DTL table with all its properties
 * as columns, then sets explicit lengths for three string columns and enables phantoms for this
 * entity.
 */
namespace CYVIVO.WMS.INV.Inspection
{
    using Domain;
    using ManagedProperty;
    using MetaModel;
    using ObjectModel;
    using WMS.Common;

    internal class InventoryInspectionDetailConfig : EntityConfig<InventoryInspectionDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_INSPECT_DTL")
                .MapAllProperties();

            Meta.Property(InventoryInspectionDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);//物料扩展属性1长度
            Meta.Property(InventoryInspectionDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);//物料扩展属性1长度
            Meta.Property(BaseBillDetail.LineNoProperty).ColumnMeta.HasLength(1000);    //行号
            // Phantoms are enabled here, after the table and column mapping above.
            this.Meta.EnablePhantoms();
        }
    }
}
