/*
 * Maps PurAsnFastenersDetail to table ASN_FASTENERS_DTL and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.PurReceipt
{
    internal class PurAsnFastenersDetailConfig : EntityConfig<PurAsnFastenersDetail>
    {
        protected override void ConfigMeta()
        {
            // Every property except IsRead gets a column, so IsRead is neither loaded from nor
            // saved to the table.
            Meta.MapTable("ASN_FASTENERS_DTL").MapAllPropertiesExcept(PurAsnFastenersDetail.IsReadProperty);

            Meta.EnablePhantoms();
        }
    }
}
