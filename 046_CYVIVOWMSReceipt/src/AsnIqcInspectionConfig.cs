/*
 * Maps the AsnIqcInspection entity to the ASN_IQC_Inspection table by mapping every property, then
 * excluding the date flags, batch flags and ItemPackageQty from columns, and enabling phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class AsnIqcInspectionConfig : EntityConfig<AsnIqcInspection>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped here first, so each later DontMapColumn call removes one
            // property from this full set.
            Meta.MapTable("ASN_IQC_Inspection").MapAllProperties();

            // The three date flags get no column.
            Meta.Property(AsnIqcInspection.IsProductDateProperty).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsCollectDateProperty).DontMapColumn();

            // This flag and the eight IsBatchArr flags that follow also get no column.
            Meta.Property(AsnIqcInspection.IsProductBatchProperty).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr05Property).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr06Property).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr07Property).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr08Property).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr09Property).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr10Property).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr11Property).DontMapColumn();
            Meta.Property(AsnIqcInspection.IsBatchArr12Property).DontMapColumn();

            // ItemPackageQty gets no column.
            Meta.Property(AsnIqcInspection.ItemPackageQtyProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
