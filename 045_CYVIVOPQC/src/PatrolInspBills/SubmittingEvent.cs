/*
 * Before a new patrol inspection value row is saved, gives it the next sequence number within its
 * detail if it has none yet. The number is one more than the largest nonzero Index among the
 * detail's value rows, or 1 when no positive index exists; e.g. sibling indexes 1, 2 and 4 give 5.
 */
using System;
using System.Linq;
using PQC = CYVIVO.PQC.PatrolInspBills.PatrolInspBillConfig;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Domain;
using System.ComponentModel;

namespace CYVIVO.PQC.PatrolInspBills
{
    [DisplayName("新增测试值时更新索引值")]
    [Description("新增测试值时更新索引值")]
    public class SubmittingEvent : OnSubmitting<PatrolInspVal>
    {
        protected override void Invoke(PatrolInspVal entity, EntitySubmittingEventArgs e)
        {
            // Rows already saved or already numbered keep their Index; 0 marks a row still waiting
            // for a number.
            if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index == 0)
            {
                var items = entity.PatrolInspBillDetail.ValueList.Where(p => p.Index != 0).ToList();
                if (items.Count > 0)
                {
                    int index = items.Max(p => p.Index);
                    // If only negative indexes exist, e.g. a single -3, the maximum is not
                    // positive and numbering starts at 1.
                    if (index > 0) entity.Index = index + 1;
                    else entity.Index = 1;
                }
                else entity.Index = 1;
            }
        }
    }
}
