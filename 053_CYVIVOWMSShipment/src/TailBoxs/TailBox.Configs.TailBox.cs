/*
 * Registers TailBox metadata: maps the entity and all its properties to the TAIL_BOX table, gives
 * IsCheck no column, and enables phantoms.
 */
using CYVIVO.WMS.Shipment.TailBoxs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.TailBoxs
{
    /// <summary>
    /// 尾箱处理
    /// </summary>
    internal class TailBoxConfig : EntityConfig<TailBox>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TAIL_BOX").MapAllProperties();
            Meta.Property(TailBox.IsCheckProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
