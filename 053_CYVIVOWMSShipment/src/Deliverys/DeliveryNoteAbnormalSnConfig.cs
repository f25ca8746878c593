/*
 * Maps the abnormal-detail entity to table DELIVERY_NOTE_ABNORMAL_SN with all its properties as
 * columns, then enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    internal class DeliveryNoteAbnormalSnConfig : EntityConfig<DeliveryNoteAbnormalSn>
    {
        /// <summary>
        /// 配置实体元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("DELIVERY_NOTE_ABNORMAL_SN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
