/*
 * Defines a root entity that adds no members to Common.DefectsInPqcDetails and maps everything it
 * inherits to PQC_DEFECT_IN_FIRST_BILL_DTL, with phantoms enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.FirstInspBills
{
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    [Serializable]
    public class DefectsInFirstBillDtls : Common.DefectsInPqcDetails
    {
        
    }

    class DefectsInFirstBillDtlsConfig : EntityConfig<DefectsInFirstBillDtls>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_DEFECT_IN_FIRST_BILL_DTL").MapAllProperties();

            Meta.EnablePhantoms();

            // Year, Month and Day come from the base class and go into one index group, so queries
            // filtering on all three date parts can use a single composite index.
            Meta.IndexGroupOnProperties(new[]
            {
                DefectsInFirstBillDtls.YearProperty,
                DefectsInFirstBillDtls.MonthProperty,
                DefectsInFirstBillDtls.DayProperty
            });
        }
    }
}
