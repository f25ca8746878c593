/*
 * When a new RecheckInspVal with Index 0 is submitted, it is numbered after the highest non-zero
 * index among its detail's values. If there is none, it gets 1.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Recheck.RecheckInspBills
{
    /// <summary>
    /// 新增测试值时，更新索引值
    /// </summary>
    [DisplayName("新增测试值时更新索引值")]
    [Description("新增测试值时更新索引值")]
    public class SubmittingEvent : OnSubmitting<RecheckInspVal>
    {
        protected override void Invoke(RecheckInspVal entity, EntitySubmittingEventArgs e)
        {
            // Values that already have an index, and values that are already saved, keep their
            // number.
            if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index == 0)
            {
                // Zero indexes are filtered out, so the new value itself, and any other unnumbered
                // value, cannot affect the maximum.
                List<RecheckInspVal> recheckInspVals = entity.RecheckInspBillDetail.ValueList.Where(p=>p.Index != 0).ToList();

                if (recheckInspVals.Count > 0)
                {
                    int index = recheckInspVals.Max(p=>p.Index);

                    // Example: sibling indexes 0, 2 and 5 give 6. If only negative indexes exist,
                    // the value gets 1.
                    if (index > 0) entity.Index = index + 1;
                    else entity.Index = 1;
                }
                else  entity.Index = 1;
            }
        }
    }
}
