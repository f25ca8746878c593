/*
 * Shipping-inspection item report mapped to IQCBILL_ITEM_REPORT, the table that
 * IqcBillItemReportConfig also maps. The discriminator OQC_SHIP_INSP_BILL, as opposed to IQC_BILL,
 * is what tells the two kinds of row apart.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill
{
    #region ShippingInspBillItemReport
    [RootEntity,Serializable,Label("成品检验物料分析报表")]
    public class ShippingInspBillItemReport : ItemQtyRateReport
    {
    }

    internal class ShippingInspBillItemReportConfig : EntityConfig<ShippingInspBillItemReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("IQCBILL_ITEM_REPORT").MapAllProperties();
            Meta.EnableDiscriminator("OQC_SHIP_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
