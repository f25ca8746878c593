/*
 * Shipping-inspection customer report. It maps CustomerQtyRateReport's quantity, rate and customer
 * link to CUSQTY_RATE_REPORT under discriminator OQC_SHIP_INSP_BILL, with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill
{
    #region ShippingInspBillCustomerReport
    [RootEntity,Serializable,Label("成品检验顾客分析报表")]
    public class ShippingInspBillCustomerReport : CustomerQtyRateReport
    {
    }

    internal class ShippingInspBillCustomerReportConfig : EntityConfig<ShippingInspBillCustomerReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("CUSQTY_RATE_REPORT").MapAllProperties();
            // GetShippingInspBillCustomerReport reads these rows back sorted by Rate.
            Meta.EnableDiscriminator("OQC_SHIP_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
