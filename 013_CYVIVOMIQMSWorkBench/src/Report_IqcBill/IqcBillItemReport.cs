/*
 * IQC item report entity and its config, which maps all properties to IQCBILL_ITEM_REPORT under
 * discriminator IQC_BILL with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_IqcBill
{
    [RootEntity,Serializable]
    [Label("来料检验物料分析报表")]
    public class IqcBillItemReport : ItemQtyRateReport
    {
    }

    internal class IqcBillItemReportConfig : EntityConfig<IqcBillItemReport>
    {
        protected override void ConfigMeta() {
            Meta.MapTable("IQCBILL_ITEM_REPORT").MapAllProperties();
            // ShippingInspBillItemReportConfig maps the same table with a different discriminator
            // value.
            Meta.EnableDiscriminator("IQC_BILL");
            Meta.EnablePhantoms();
        }
    }
}
