using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>出货箱序列明细</summary>
    internal class PackingRequireBoxDetailLabelConfig : EntityConfig<PackingRequireBoxDetailLabel>
    {
        protected override void ConfigMeta()
        {
            // Every property of the serial-number detail maps to a column of this table.
            Meta.MapTable("PKG_REQ_BILL_BOX_DTL_LABEL")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
