/*
 * When a new test value is submitted without an index, gives it the next index after the highest
 * index already set in its detail's value list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>
    /// 用于新增测试值时更新索引值
    /// </summary>
    [DisplayName("新增测试值时更新索引值")]
    [Description("新增测试值时更新索引值")]
    public class SubmittingEvent : OnSubmitting<OobInspVal>
    {
        protected override void Invoke(OobInspVal entity, EntitySubmittingEventArgs e)
        {
            // Only new values still at index 0 are numbered, so existing or already numbered
            // values keep their index.
            if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index == 0)
            {
                // 获取现有未新增的写入时最大值
                var existList = entity.OobInspBillDetail.ValueList.Where(p => p.Index != 0).ToList();
                if (existList.Count > 0)
                {
                    // Example: existing indexes 1, 2 and 3 give the new value 4; if the highest is
                    // zero or below, the index becomes 1.
                    int index = existList.Max(p => p.Index);
                    if (index > 0)
                        entity.Index = index + 1;
                    else
                        entity.Index = 1;
                }
                else
                    entity.Index = 1;
            }
        }
    }
}
