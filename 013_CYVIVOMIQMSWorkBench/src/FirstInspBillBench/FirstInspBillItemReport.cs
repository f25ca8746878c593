/*
 * Maps the first-inspection item report onto the IQCBILL_ITEM_REPORT table and adds no members to
 * ItemQtyRateReport.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MI.QMS.WorkBench.FirstInspBillBench
{
    [Serializable]
    [RootEntity]
    [Label("首检物料分析报表")]
    public class FirstInspBillItemReport : ItemQtyRateReport
    {
    }

    internal class FirstInspBillItemReportConfig : EntityConfig<FirstInspBillItemReport>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("IQCBILL_ITEM_REPORT")
                .MapAllProperties()
                ;
            // Only rows carrying this discriminator value are loaded as this type.
            Meta.EnableDiscriminator("PQC_FIRST_INSP_BILL");
            Meta.EnablePhantoms();
        }
    }
}
