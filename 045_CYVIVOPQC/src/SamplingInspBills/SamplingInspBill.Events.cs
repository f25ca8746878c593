/*
 * Submit-time handlers that recompute results and index test values before sampling-inspection
 * data is saved. The bill handler recalculates the overall result only for completed bills and
 * clears it otherwise. The detail handler recalculates each item result on every save. The
 * test-value handler gives each new value the next free index within its parent detail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.SamplingInspBills {
    /// <summary>
    /// 保存抽检单时，计算结果
    /// </summary>
    [DisplayName("保存单据时计算单据结果")]
    [Description("保存单据时计算单据结果")]
    public class SamplingInspBillMatchResult : OnSubmitting<SamplingInspBill> {
        protected override void Invoke(SamplingInspBill entity, EntitySubmittingEventArgs e) {   
            // All three handlers act only on SubmitAction.Saving, so deletes pass through
            // unchanged.
            if (e.Action == SubmitAction.Saving) {
                if (entity.InspectionStatus == InspectionStatus.Completed) {
                    var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
                    controller.MatchBillResult(entity);
                } else {
                    // Clearing the result keeps a non-completed bill from keeping a result
                    // computed earlier.
                    entity.InspectionResult = null;
                }
            }
        }
    }

    /// <summary>
    /// 保存抽检单明细时，计算结果
    /// </summary>
    [DisplayName("保存检验项目时计算结果")]
    [Description("保存检验项目时计算结果")]
    public class SamplingInspBillDetailMatchResult : OnSubmitting<SamplingInspBillDetail> {
        protected override void Invoke(SamplingInspBillDetail entity, EntitySubmittingEventArgs e) {
            if (e.Action == SubmitAction.Saving) {
                var controller = AppRuntime.Service.Resolve<SamplingInspBillController>();
                controller.MatchInspectionResult(entity);
            }
        }
    }

    /// <summary>
    /// 保存抽检单测试值时，索引值为0且是新增时，设置索引值
    /// </summary>
    [DisplayName("新增测试值时更新索引值")]
    [Description("新增测试值时更新索引值")]
    public class SubmittingEvent : OnSubmitting<SamplingInspVal> {
        protected override void Invoke(SamplingInspVal entity, EntitySubmittingEventArgs e) {
            // Only new values still at the default index 0 are numbered; values that already have
            // an index keep it.
            if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index == 0) {
                // Zero indexes are filtered out, which also drops the new value itself if it
                // already sits in ValueList.
                List<SamplingInspVal> valList = entity.SamplingInspBillDetail.ValueList.Where(p => p.Index != 0).ToList();
                if (valList.Count > 0) {
                    // Example: existing indexes 0, 2 and 5 leave [2, 5], so the new value gets 6;
                    // with no non-zero indexes it gets 1.
                    int maxIndex = valList.Max(p => p.Index);
                    if (maxIndex > 0) entity.Index = maxIndex + 1;
                    else entity.Index = 1;
                } else entity.Index = 1;
            }

        }
    }
}
