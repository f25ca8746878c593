/*
 * Returns a paged, filtered list of masterbatch scheduling records built from optional search
 * criteria. Each criterion that is supplied calls Where on one shared query. When no process is
 * given, only Masterbatch and ColorMasterbatch rows are returned. Results are sorted by machine,
 * sort index and item, and loaded with their view properties. Each row then gets a derived
 * unproduced quantity and a read-only flag before the list is marked saved and returned.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController
    {
        /// <summary>
        /// 获取色母排产列表。[查询]
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns>返回结果</returns>
        public virtual EntityList<UnifiedMasterbatch> GetUnifiedMasterbatchs(UnifiedMasterbatchCriteria criteria)
        {

            var query = this.Query<UnifiedMasterbatch>();
            if (criteria.No.IsNotEmpty()) query.Where(p => p.No.Contains(criteria.No + "%"));

            // An explicit process filters to that process alone; without one, the filter falls
            // back to the two masterbatch processes.
            if (criteria.Process.HasValue) query.Where(p => p.Process == criteria.Process);
            else query.Where(p => p.Process == SchedulingProcess.Masterbatch || p.Process == SchedulingProcess.ColorMasterbatch);

            if (criteria.BillState.IsNotEmpty())
            {
                // BillState is a comma-separated list of integer enum values, for example "2,4"
                // becomes (BillState)2 and (BillState)4. Convert.ToInt32 throws on a non-numeric
                // or empty entry such as the middle of "1,,3", and numbers are cast without
                // checking that they name a defined member.
                var BillStateStrings = criteria.BillState.Split(',');
                List<BillState> prodRouteEnumList = BillStateStrings.Select(p => ((BillState)Convert.ToInt32(p))).ToList();
                query.Where(p => prodRouteEnumList.Contains(p.BillState));
            }

            if (criteria.State.HasValue) query.Where(p => p.State == criteria.State);

            if (criteria.OrderState.IsNotEmpty())
            {
                // Parsed the same way as BillState, but matched against the linked work order's
                // state rather than the record's own.
                var OrderStateStrings = criteria.OrderState.Split(',');
                List<CYVIVO.Core.WorkOrders.WorkOrderState> OrderEnumList = OrderStateStrings.Select(p => ((CYVIVO.Core.WorkOrders.WorkOrderState)Convert.ToInt32(p))).ToList();

                query.Where(p => OrderEnumList.Contains(p.WorkOrder.State));
            }

            if (criteria.CustName.IsNotEmpty()) query.Where(p => p.CustName.Contains(criteria.CustName + "%"));

            // An ItemId of zero or below is treated as no filter.
            if (criteria.ItemId.HasValue && criteria.ItemId.Value > 0d) query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.OrderNo.IsNotEmpty()) query.Where(p => p.OrderNo.Contains(criteria.OrderNo + "%"));

            if (criteria.ItemName.IsNotEmpty()) query.Where(p => p.Item.Name.Contains("%" + criteria.ItemName + "%"));
            if (criteria.ProductModel.IsNotEmpty()) query.Where(p => p.Item.SpecificationModel.Contains("%" + criteria.ProductModel + "%"));
            if (criteria.Machine.IsNotEmpty()) query.Where(p => p.WipResource.Code.Contains(criteria.Machine + "%"));
            if (criteria.Factory.HasValue)
            {
                // The factory enum is compared by its underlying number as text, so a value of 3
                // must match a Factory.Code of "3".
                var factoryCode = ((int)criteria.Factory.Value).ToString();
                query.Where(p => p.Factory.Code == factoryCode);
            }
            if (criteria.ReqFactory.HasValue)
            {
                var factoryCode = ((int)criteria.ReqFactory.Value).ToString();
                query.Where(p => p.ReqFactory.Code == factoryCode);
            }
            if (criteria.ContractNo.IsNotEmpty()) query.Where(p => p.ContractNo.Contains(criteria.ContractNo + "%"));

            // Date bounds are inclusive, and either end of a range can be given without the other.
            if (criteria.StartPlanDate.BeginValue.HasValue) query.Where(p => p.StartPlanDate >= criteria.StartPlanDate.BeginValue);
            if (criteria.StartPlanDate.EndValue.HasValue) query.Where(p => p.StartPlanDate <= criteria.StartPlanDate.EndValue);

            if (criteria.EndPlanDate.BeginValue.HasValue) query.Where(p => p.EndPlanDate >= criteria.EndPlanDate.BeginValue);
            if (criteria.EndPlanDate.EndValue.HasValue) query.Where(p => p.EndPlanDate <= criteria.EndPlanDate.EndValue);


            if (criteria.PreparationDate.BeginValue.HasValue) query.Where(p => p.PreparationDate >= criteria.PreparationDate.BeginValue);
            if (criteria.PreparationDate.EndValue.HasValue) query.Where(p => p.PreparationDate <= criteria.PreparationDate.EndValue);

            //关联对象
            var options = new EagerLoadOptions();
            options.LoadWithViewProperty();

            // Paging comes from criteria.PagingInfo, so the loop below only touches the rows of
            // the current page.
            var result = query.OrderBy(t => new { t.Machine, t.SortIndex, t.ItemId }).ToList(criteria.PagingInfo, options);


            //设置计数属性
            foreach (var item in result)
            {
                // This is clamped at zero when more is finished than ordered, so OrderQty 100 with
                // FinishQty 120 gives 0, not -20.
                item.UnproducedQty = Math.Max(item.OrderQty - item.FinishQty, 0);
                // A row is read-only once it is released, cancelled, in production, completed or
                // shipped, or whenever it carries an order number, whatever its state.
                item.IsReadonly = (item.BillState == BillState.Released //已下达
                    || item.BillState == BillState.Cancelled //已撤销 
                    || item.BillState == BillState.OnlineProduction//投产
                    || item.BillState == BillState.Completed //完工
                    || item.BillState == BillState.Shipped)//入库

                    || item.OrderNo.IsNotEmpty()
                    ;
            };

            // Called last, after the derived values are set on every row.
            result.MarkSaved();
            return result;
        }
    }
}
