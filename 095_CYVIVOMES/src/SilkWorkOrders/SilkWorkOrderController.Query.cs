/*
 * Builds the paged list of work-order-to-production-note links for the silk notes screen from a
 * criteria object. Each criteria field that is set adds one condition on the link's production
 * note or work order, and an unset field adds none. Text fields match by substring, ids and enums
 * by equality, comma lists by membership, and date pairs as inclusive ranges. The caller's
 * ordering and paging are applied last, with view properties eager-loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Enum;

namespace CYVIVO.MES.SilkWorkOrders
{
    public partial class SilkWorkOrderController
    {
        /// <summary>
        /// 原料与草丝生产通知单查询（按查询实体的条件，分页）
        /// </summary>
        public virtual EntityList<SilkWOProdNote> GetSilkWorkOrderList(SilkWOProdNoteCriteria criteria)
        {
            var query = Query<SilkWOProdNote>();
            // Text filters use Contains, so a value of "01" also matches a number such as "A0123".
            // All the conditions that are set must hold together.
            if (criteria.No.IsNotEmpty()) query.Where(p => p.ProductionNote.No.Contains(criteria.No));
            if (criteria.ContractNo.IsNotEmpty()) query.Where(p => p.ProductionNote.ContractNo.Contains(criteria.ContractNo));
            if (criteria.CustName.IsNotEmpty()) query.Where(p => p.ProductionNote.CustShortName.Contains(criteria.CustName));
            if (criteria.WorkOrderNo.IsNotEmpty()) query.Where(p => p.WorkOrder.No.Contains(criteria.WorkOrderNo));
            if (criteria.ProductCode.IsNotEmpty()) query.Where(p => p.WorkOrder.Product.Code.Contains(criteria.ProductCode));
            if (criteria.ProductName.IsNotEmpty()) query.Where(p => p.WorkOrder.Product.Name.Contains(criteria.ProductName));
            if (criteria.Process.IsNotEmpty()) query.Where(p => p.ProductionNote.Process.Name.Contains(criteria.Process));
            if (criteria.MachineId.HasValue) query.Where(p => p.ProductionNote.MachineId == criteria.MachineId.Value);
            if (criteria.ScheduleState.HasValue) query.Where(p => p.ProductionNote.ScheduleState == criteria.ScheduleState.Value);
            if (criteria.NoteType.HasValue) query.Where(p => p.WorkOrder.NoteType == criteria.NoteType.Value);

            // 状态：逗号分隔的枚举值
            if (criteria.State.IsNotEmpty())
            {
                // Parses a list such as "1,3" into two ProdNoteState values and keeps notes in
                // either state. A non-numeric or empty part, as in "1,,3", makes Convert.ToInt32
                // throw.
                var states = criteria.State.Split(',').Select(p => (ProdNoteState)Convert.ToInt32(p)).ToList();
                query.Where(p => states.Contains(p.ProductionNote.State));
            }
            if (criteria.WorkOrderState.IsNotEmpty())
            {
                var woStates = criteria.WorkOrderState.Split(',').Select(p => (WorkOrderState)Convert.ToInt32(p)).ToList();
                query.Where(p => woStates.Contains(p.WorkOrder.State));
            }
            // Null applies no filter. True keeps only finished notes and false keeps all others,
            // on top of any State list above.
            if (criteria.IsFinish.HasValue)
            {
                if (criteria.IsFinish.Value) query.Where(p => p.ProductionNote.State == ProdNoteState.Finish);
                else query.Where(p => p.ProductionNote.State != ProdNoteState.Finish);
            }

            if (criteria.PlanBeginDate != null)
            {
                // Both bounds are inclusive and each is optional, so a range with only BeginValue
                // is open-ended. The same pattern repeats for the three dates below.
                if (criteria.PlanBeginDate.BeginValue.HasValue) query.Where(p => p.ProductionNote.PlanBeginDate >= criteria.PlanBeginDate.BeginValue.Value);
                if (criteria.PlanBeginDate.EndValue.HasValue) query.Where(p => p.ProductionNote.PlanBeginDate <= criteria.PlanBeginDate.EndValue.Value);
            }
            if (criteria.PlanEndDate != null)
            {
                if (criteria.PlanEndDate.BeginValue.HasValue) query.Where(p => p.ProductionNote.PlanEndDate >= criteria.PlanEndDate.BeginValue.Value);
                if (criteria.PlanEndDate.EndValue.HasValue) query.Where(p => p.ProductionNote.PlanEndDate <= criteria.PlanEndDate.EndValue.Value);
            }
            if (criteria.PreItemDate != null)
            {
                if (criteria.PreItemDate.BeginValue.HasValue) query.Where(p => p.ProductionNote.PreItemDate >= criteria.PreItemDate.BeginValue.Value);
                if (criteria.PreItemDate.EndValue.HasValue) query.Where(p => p.ProductionNote.PreItemDate <= criteria.PreItemDate.EndValue.Value);
            }
            if (criteria.ReleaseDate != null)
            {
                if (criteria.ReleaseDate.BeginValue.HasValue) query.Where(p => p.ProductionNote.ReleaseDate >= criteria.ReleaseDate.BeginValue.Value);
                if (criteria.ReleaseDate.EndValue.HasValue) query.Where(p => p.ProductionNote.ReleaseDate <= criteria.ReleaseDate.EndValue.Value);
            }
            query.OrderBy(criteria.OrderInfoList);
            // The criteria's sorting is set before ToList, which then applies PagingInfo to the
            // sorted query.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
