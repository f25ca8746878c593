/*
 * Shipping-inspection defect report. It maps DefectQtyRateReport's quantity, rate and defect link
 * to DEFQTY_RATE_REPORT under discriminator OQC_SHIP_INSP_BILL, with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill
{
    #region ShippingInspBillDefectReport
    [RootEntity,Serializable,Label("成品检验故障分析报表")]
    public class ShippingInspBillDefectReport : DefectQtyRateReport
    {
    }

    internal class ShippingInspBillDefectReportConfig : EntityConfig<ShippingInspBillDefectReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("DEFQTY_RATE_REPORT").MapAllProperties();
            // GetInspBillDefectReport reads these rows back sorted by Rate.
            Meta.EnableDiscriminator("OQC_SHIP_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
