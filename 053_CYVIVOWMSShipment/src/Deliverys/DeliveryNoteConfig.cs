/*
 * Maps the delivery note to table DELIVERY_NOTE. It then sets Address, CancelReason and Remark to
 * length 4000 and TransportCompany to 480, indexes TransportNo, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    internal class DeliveryNoteConfig : EntityConfig<DeliveryNote>
    {
        /// <summary>
        /// 配置交货单元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("DELIVERY_NOTE").MapAllProperties();
            Meta.Property(DeliveryNote.AddressProperty).ColumnMeta.HasLength(4000);
            Meta.Property(DeliveryNote.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(DeliveryNote.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(DeliveryNote.RemarkProperty).ColumnMeta.HasLength(4000);
            // MapColumn() reaches the column mapping so that HasIndex can put an index on it.
            Meta.Property(DeliveryNote.TransportNoProperty).MapColumn().HasIndex();
           
            Meta.EnablePhantoms();
        }
    }
}
