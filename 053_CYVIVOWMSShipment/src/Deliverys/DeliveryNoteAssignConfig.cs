/*
 * Maps the allocation entity to table DELIVERY_NOTE_ASSIGN with all its properties as columns,
 * then enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    internal class DeliveryNoteAssignConfig : EntityConfig<DeliveryNoteAssign>
    {
        /// <summary>
        /// 配置实体元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("DELIVERY_NOTE_ASSIGN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
