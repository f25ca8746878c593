/*
 * Maps SilkWOProdNote to the SILK_PROD_NOTE table, storing every property except SeqNo and
 * UnproducedQty, which exist only on the object, then enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.SilkWorkOrders
{
    class SilkWOProdNoteonfig : EntityConfig<SilkWOProdNote>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SILK_PROD_NOTE")
                .MapAllProperties()
                .DontMapColumn(Meta.Property(SilkWOProdNote.SeqNoProperty))
                .DontMapColumn(Meta.Property(SilkWOProdNote.UnproducedQtyProperty));

            Meta.EnablePhantoms();
        }
    }
}
