using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class AsnDiskConfig : EntityConfig<AsnDisk>
    {
        /// <summary>
        /// Maps pallet records to ASN_DISK and keeps the target address out of the table.
        /// </summary>
        protected override void ConfigMeta()
        {
            //table
            Meta.MapTable("ASN_DISK").MapAllProperties();
            //Column

            Meta.Property(AsnDisk.TargetAddressProperty).DontMapColumn();

            //phantom
            Meta.EnablePhantoms();
        }
    }
}
