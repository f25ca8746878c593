/*
 * Maps SaleRetAsnDisk to the ASN_DISK table with all properties mapped and phantoms enabled.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt {
    internal class SaleRetAsnDiskConfig: EntityConfig<SaleRetAsnDisk> {
        protected override void ConfigMeta() {
            Meta.MapTable("ASN_DISK").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
