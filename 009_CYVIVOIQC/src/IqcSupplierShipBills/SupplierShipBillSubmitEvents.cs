/*
 * Three submit handlers run as entities are saved. The bill handler has the resolved
 * SupplierShipBillController compute the bill result once the bill is inspected, and clears the
 * result otherwise. The detail handler has the same controller compute each inspection item's
 * result. The value handler gives each new inspection value a sequence number within its detail.
 * No state is kept between calls; each handler resolves its controller anew.
 */
namespace CYVIVO.IQC.IqcSupplierShipBills
{
    using System;
    using CYVIVO.Common;
    using System.ComponentModel;
    using System.Linq;
    using CYVIVO.CSM.Suppliers;
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ObjectModel;
    using CYVIVO.QMS.Common;

    /// <summary>
    /// [保存单据时计算单据结果] 的领域事件处理器
    /// </summary>
    [DisplayName("保存单据时计算单据结果")]
    [Description("保存单据时计算单据结果")]
    public class SupShipBillOnSubmitting : OnSubmitting<SupplierShipBill>
    {
        #region 方法重写

        /// <summary>
        /// 实现此方法以对 <paramref name="entity" /> 上发生的事件进行处理
        /// </summary>
        /// <param name="entity">触发该事件的实体</param>
        /// <param name="e">事件数据</param> 
        protected override void Invoke(SupplierShipBill entity, EntitySubmittingEventArgs e)
        {
            // Only Persistent submit actions are handled; any other action leaves the bill
            // unchanged.
            if (e.Action == SubmitAction.Persistent)
            {
                // 检验已完成计算结果
                if (entity.InspectionStatus == InspectionStatus.Inspected)
                {
                    var packingAppService = AppRuntime.Service.Resolve<SupplierShipBillController>();
                    packingAppService.MatchBillResult(entity);
                }
                else
                {
                    // Any status other than Inspected clears the result, so only inspected bills
                    // carry one.
                    entity.InspectionResult = null;
                }
            }
        }

        #endregion

    } // end class
} // end namespace CYVIVO.IQC.IqcSupplierShipBills

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    using System;
    using CYVIVO.Common;
    using System.ComponentModel;
    using System.Linq;
    using CYVIVO.CSM.Suppliers;
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ObjectModel;
    using CYVIVO.QMS.Common;

    /// <summary>
    /// [保存检验项目时计算结果] 的领域事件处理器
    /// </summary>
    [DisplayName("保存检验项目时计算结果")]
    [Description("保存检验项目时计算结果")]
    public class SupShipBillDetailMatchResult : OnSubmitting<SupplierShipBillDetail>
    {
        #region 方法重写

        /// <summary>
        /// 实现此方法以对 <paramref name="entity" /> 上发生的事件进行处理
        /// </summary>
        /// <param name="entity">触发该事件的实体</param>
        /// <param name="e">事件数据</param> 
        protected override void Invoke(SupplierShipBillDetail entity, EntitySubmittingEventArgs e)
        {
            // As with the bill, non-Persistent actions skip the result calculation.
            if (e.Action == SubmitAction.Persistent)
            {
                var packingAppService = AppRuntime.Service.Resolve<SupplierShipBillController>();
                packingAppService.MatchInspectionResult(entity);
            }
        }

        #endregion


    } // end class
} // end namespace CYVIVO.IQC.IqcSupplierShipBills

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    using CYVIVO.Common;
    using CYVIVO.ManagedProperty;
    using System;
    using CYVIVO.Domain;
    using CYVIVO.EventMessages;
    using System.Linq;
    using CYVIVO.Resources;
    /// <summary>
    /// 供应出货检验值保存事件
    /// </summary>
    internal class SubmittingEvent : OnSubmitting<SupplierShipValue>
    {
        protected override void Invoke(SupplierShipValue entity, EntitySubmittingEventArgs e)
        {
            // Only unsaved values whose Index is still 0 get numbered; values that already have an
            // index, or are already stored, keep theirs.
            if (entity.PersistenceStatus == PersistenceStatus.New && entity.Index == 0)
            {
                // The Index != 0 filter also drops this value itself, since its Index is 0 here.
                var lastValues = entity.SupplierShipBillDetail.ValueList.Where(p => p.Index != 0).ToList();
                // With no numbered sibling values, numbering starts at 1.
                if (lastValues.Count > 0)
                {
                    var max = lastValues.Max(p => p.Index);
                    // Sibling indexes 1, 2, 5 give max 5, so this value gets 6; if every sibling
                    // index is negative, max is at most 0 and this value gets 1.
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
