/*
 * Numbers test values on submit. A new IqcValue still at Index 0 gets one more than the highest
 * non-zero Index in its detail's ValueList, or 1 when there is none. For example, sibling indices
 * 0, 2 and 5 give 6.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Packages
{
    [DisplayName("新增测试值时更新索引值")]
    [Description("新增测试值时更新索引值")]
    public class SubmittingEvent : OnSubmitting<IQC.IqcBills.IqcValue>
    {
        protected override void Invoke(IQC.IqcBills.IqcValue entity, EntitySubmittingEventArgs e)
        {
            if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index == 0)
            {
                List<IQC.IqcBills.IqcValue> list = entity.IqcBillDetail.ValueList.Where(p => p.Index != 0).ToList();
                if (list.Count > 0)
                {
                    int max = list.Max(p => p.Index);
                    // Only non-positive indices are left at this point, so numbering restarts at
                    // 1.
                    if (max > 0)
                        entity.Index = max + 1;
                    else
                        entity.Index = 1;
                }
                else
                    entity.Index = 1;
            }
        }
    }
}
