/*
 * Maps IqcBillKeyInspItem to table IQC_BILL_KEY_INSP_ITEM, with all properties mapped and phantoms
 * enabled.
 */
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.IQC.IqcBills
{
    internal class IqcBillKeyInspItemConfig : EntityConfig<IqcBillKeyInspItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("IQC_BILL_KEY_INSP_ITEM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
